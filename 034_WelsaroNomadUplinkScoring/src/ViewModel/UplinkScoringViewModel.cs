/*
 * Hosts the two pages of uplink scoring and switches CurrentPage between them. It starts on the
 * setup page. When that page raises MoveNextPage, a Session is built from the setup Config and the
 * channel count and shown through a new SessionViewModel. A back request returns to the same setup
 * instance, so its choices remain, and a close request from either page is passed on as this view
 * model's own.
 */
using System;
using System.Collections.Generic;
using Welsaro.Components.AudioServer;
using Welsaro.Components.MVVM;
using Welsaro.Nomad.UplinkScoring.Model;
using Welsaro.Nomad.Data.LoggingSessions.Model;

namespace Welsaro.Nomad.UplinkScoring.ViewModel
{
    public class UplinkScoringViewModel : ViewModelBase
    {
        #region Private Variables
        private ViewModelBase _currentPage;
        private SessionViewModel _sessionVM;
        private UplinkScoringSetupViewModel _setupVM;
        private uint channelCount;
        #endregion

        #region Constructor
        public UplinkScoringViewModel(
            List<AudioServerInfo> audioServers, 
            AudioServerInfo currentInfo,
            LoggingSessionFile sessionFile,
            LoggingSessionRepository repository,
            bool allowP863,
            uint channelCount,
            string pKey = null)
        {
            _setupVM = new UplinkScoringSetupViewModel(
                audioServers, 
                currentInfo,
                sessionFile,
                repository,
                allowP863,
                pKey);

            _setupVM.RequestClose +=new EventHandler(OnRequestClose);
            // Subscribed before CurrentPage is set, so the setup page's navigation and close
            // requests reach this host.
            _setupVM.MoveNextPage +=new EventHandler(OnMoveToSessionPage);

            this.channelCount = channelCount;
            CurrentPage = _setupVM;
        }

        #endregion

        #region Public Properties

        public ViewModelBase CurrentPage
        {
            get { return _currentPage; }
            private set
            {
                _currentPage = value;
                 OnPropertyChanged("CurrentPage");
            }
        }

        #endregion

        #region Event Handlers
        private void OnMoveToSessionPage(object sender, EventArgs e)
        {
            Session session = new Session(
                _setupVM.Config,channelCount);

            // Server directories are fetched before the session page is created and shown.
            session.GetServerDirectories();

            // A new session page is made on each forward move, so going back and then forward
            // again uses the Config just rebuilt by the setup page.
            _sessionVM = new SessionViewModel(session);
            _sessionVM.RequestClose += new EventHandler(OnRequestClose);
            _sessionVM.MoveBackRequest+=new EventHandler(OnMoveBackRequest);        
            CurrentPage = _sessionVM;            
        }

        private void OnMoveBackRequest(object sender, EventArgs e)
        {
            // Reuses the existing setup instance, which keeps the entries already made.
            CurrentPage = _setupVM;
        }

        private void OnRequestClose(object sender, EventArgs e)
        {
            base.OnRequestClose();
        }
        #endregion
    }
}
