/*
 * Wizard page that runs the session: it starts the session, shows per-channel statistics while it
 * runs, and moves on without user input once the session reports Done. Next and Back stay disabled
 * throughout. Closing the wizard stops the session. The following page is either an error page
 * listing channels with missed uplink scores or the results page.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using Welsaro.Nomad.AutoLevelAssist.Model;

namespace Welsaro.Nomad.AutoLevelAssist.ViewModel
{
    public class MainPageViewModel : WizardPageViewModelBase
    {
        public MainPageViewModel( AutoLevelAssistSession session )
            : base( session )
        {
            CanShowNextPage = false;
            CanShowPreviousPage = false;

            // The session starts when the page is constructed, so building this page starts a run.
            Session.Start();
            Session.Done += OnSessionDone;

            ChannelViewModels = new ObservableCollection<ChannelViewModel>();
            foreach ( var channel in Session.Channels )
            {
                ChannelViewModels.Add( new ChannelViewModel( channel ) );
            }
            // Selects the first channel, so the session must have at least one channel or this
            // throws.
            SelectedChannelViewModel = ChannelViewModels[0];
        }

        #region Public Properties

        public ObservableCollection<ChannelViewModel> ChannelViewModels
        {
            get; private set;
        }

        private ChannelViewModel _selectedChannelViewModel;
        public ChannelViewModel SelectedChannelViewModel
        {
            get { return _selectedChannelViewModel; }
            set
            {
                _selectedChannelViewModel = value;
                OnPropertyChanged( "SelectedChannelViewModel" );
            }
        }

        #endregion // Public Properties

        private void OnSessionDone( object sender, EventArgs e )
        {
            // Advances by itself, since Next is never enabled on this page.
            OnShowNextPage();
        }

        public override void OnCloseRequested()
        {
            // Stops the running session when the wizard is closed during a run.
            Session.Stop(true);
        }

        public override WizardPageViewModelBase GetNextPage()
        {
            if ( Session.HadUplinkError )
            {
                StringBuilder bldr = new StringBuilder();
                bldr.AppendLine( "Auto-Level Assist was unable to locate uplink files on the following channels:" );
                bldr.AppendLine();
                foreach ( var channel in Session.Channels )
                {
                    if ( channel.MissedUplinkScore )
                    {
                        // Uses one-based numbers; a channel with index 2 that missed its uplink
                        // score is listed as a tab followed by " Channel 3".
                        bldr.AppendFormat( "\t Channel {0}", channel.ChannelIndex + 1 );
                        bldr.AppendLine();
                    }
                }
                bldr.AppendLine();
                bldr.AppendLine();
                bldr.AppendLine();
                bldr.AppendLine( "Please press the 'Back' button to run Auto-Level Assist again." );
                return new ErrorPageViewModel( Session, bldr.ToString() );
            }
            return new ResultsPageViewModel( Session );
        }

        public override WizardPageViewModelBase GetPreviousPage()
        {
            return null;
        }
    }
}
