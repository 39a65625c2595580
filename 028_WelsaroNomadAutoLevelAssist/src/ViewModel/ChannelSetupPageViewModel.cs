/*
 * Wizard page that lists one metadata editor per session channel, all using the session's current
 * audio server setup. ApplyChanges pushes each editor's numbers into its channel. Next leads to
 * the uplink choice, and Back returns to server setup.
 */
using System.Collections.ObjectModel;
using Welsaro.Nomad.AutoLevelAssist.Model;

namespace Welsaro.Nomad.AutoLevelAssist.ViewModel
{
    public class ChannelSetupPageViewModel : WizardPageViewModelBase
    {
        public ChannelSetupPageViewModel( AutoLevelAssistSession session )
            : base( session )
        {
            ChannelViewModels = new ObservableCollection<ChannelMetaDataViewModel>();
            foreach ( var channel in Session.Channels )
            {
                // Uses the server setup stored by the previous page's ApplyChanges.
                ChannelViewModels.Add( new ChannelMetaDataViewModel( channel, session.AudioServerSetup ) );
            }

            CanShowPreviousPage = true;
            CanShowNextPage = true;
        }

        #region Public Properties

        public ObservableCollection<ChannelMetaDataViewModel> ChannelViewModels
        {
            get;
            private set;
        }

        #endregion // Public Properties

        public override void ApplyChanges()
        {
            foreach ( var channelMetaDataViewModel in ChannelViewModels )
            {
                channelMetaDataViewModel.ApplyChanges();
            }
        }

        /// <summary>
        /// Each move builds a new page from the session, so only values already applied to the
        /// session carry over.
        /// </summary>
        public override WizardPageViewModelBase GetNextPage()
        {
            return new WaitForUplinkSelectPageViewModel( Session );
        }

        public override WizardPageViewModelBase GetPreviousPage()
        {
            return new AudioServerPageViewModel( Session );
        }
    }
}
