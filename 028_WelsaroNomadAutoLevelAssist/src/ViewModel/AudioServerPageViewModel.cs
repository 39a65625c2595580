/*
 * First wizard page, where an audio server and its credentials are chosen. The constructor wraps
 * each available server in a view model and validates the session's current setup at once. After
 * that, Next is enabled from validation results and turned off whenever credentials are edited.
 * ApplyChanges writes the chosen server back to the session, and the channel setup page comes
 * next.
 */
using System;
using System.Collections.Generic;
using Welsaro.Components.AudioServer;
using Welsaro.Components.AudioServer.WPF.ViewModel;
using Welsaro.Nomad.AutoLevelAssist.Model;

namespace Welsaro.Nomad.AutoLevelAssist.ViewModel
{
    public class AudioServerPageViewModel : WizardPageViewModelBase
    {
        #region Construction

        public AudioServerPageViewModel( AutoLevelAssistSession session )
            : base( session )
        {
            var vmAudioServers = new List<AudioServerViewModel>();
            foreach ( var audioServerInfo in session.AvailableAudioServers )
            {
                vmAudioServers.Add( new AudioServerViewModel( audioServerInfo ) );
            }
            AudioServerSetupViewModel = new AudioServerSetupViewModel( vmAudioServers, session.AudioServerSetup );
            AudioServerSetupViewModel.SettingsValidated += OnSettingsValidated;
            AudioServerSetupViewModel.PropertyChanged += OnSettingsChanged;
            // Runs an initial validation so that Next reflects the stored setup as soon as the
            // page opens.
            AudioServerSetupViewModel.ValidateSettings( false );

            CanShowNextPage = AudioServerSetupViewModel.AreSettingsValid;
            // This is the first page, so Back stays disabled and GetPreviousPage returns null.
            CanShowPreviousPage = false;
        }

        #endregion // Construction

        #region Public Properties

        public AudioServerSetupViewModel AudioServerSetupViewModel
        {
            get; private set;
        }

        #endregion // Public Properties

        #region Private Methods

        private void OnSettingsChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e )
        {
            string propertyName = e.PropertyName;
            switch ( propertyName )
            {
                // Editing the username or password turns off Next until the next SettingsValidated
                // event sets it again.
                case "Username":
                case "Password":
                {
                    CanShowNextPage = false;
                    break;
                }
            }
        }

        private void OnSettingsValidated( object sender, EventArgs e )
        {
            // Runs after every validation, so Next follows the latest result, whether valid or
            // not.
            CanShowNextPage = AudioServerSetupViewModel.AreSettingsValid;
        }

        public override void ApplyChanges()
        {
            // Builds a new server info from the entered credentials and the selected server's
            // FullURL; a server must be selected when this runs.
            Session.AudioServerSetup = new AudioServerInfo( AudioServerSetupViewModel.Username, AudioServerSetupViewModel.Password, AudioServerSetupViewModel.SelectedAudioServer.FullURL );
        }

        public override WizardPageViewModelBase GetNextPage()
        {
            return new ChannelSetupPageViewModel( Session );
        }

        public override WizardPageViewModelBase GetPreviousPage()
        {
            return null;
        }

        #endregion // Private Methods
    }
}
