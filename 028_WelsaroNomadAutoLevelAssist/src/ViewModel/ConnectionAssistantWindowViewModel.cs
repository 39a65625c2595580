/*
 * Sets up a connection assistant session for one audio server and wraps it in the page view model
 * that the connection assistant window binds to.
 */
using System;
using System.Collections.Generic;
using Welsaro.Components.AudioServer;
using Welsaro.Components.ConnectionAssistant.Model;
using Welsaro.Components.ConnectionAssistant.ViewModel;
using Welsaro.Components.MVVM;

namespace Welsaro.Nomad.AutoLevelAssist.ViewModel
{
    public class ConnectionAssistantWindowViewModel : ViewModelBase
    {
        protected log4net.ILog Log
        {
            get; private set;
        }

        public ConnectionAssistantPageViewModel ViewModel
        {
            get; private set;
        }

        public ConnectionAssistantWindowViewModel( AudioServerInfo audioServerInfo, List<AudioServerInfo> audioServers )
        {
            // The logger is named after the runtime type, so a subclass logs under its own name.
            Log = log4net.LogManager.GetLogger( GetType() );

            var session = new ConnectionAssistantSession();
            // If the server cannot be created, the exception is logged at debug level and the page
            // is still built on the session, so the dialog opens anyway.
            try
            {
                session.CreateAudioServer( audioServerInfo.URL, audioServerInfo.Username, audioServerInfo.Password );
            }
            catch ( Exception exc )
            {
                Log.Debug( "Create audio server", exc );
            }

            ViewModel = new ConnectionAssistantPageViewModel( session, audioServerInfo, audioServers );
        }
    }
}
