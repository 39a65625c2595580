/*
 * Drives the session page. Each command's can-execute check reads Session.IsRunning, so Start and
 * Back are only available while the session is idle and Stop only while it runs. Back raises
 * MoveBackRequest for the owner to handle, and Exit raises the base close request.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using Welsaro.Components.MVVM;
using Welsaro.Nomad.UplinkScoring.Model;

namespace Welsaro.Nomad.UplinkScoring.ViewModel
{
    /// <summary>
    /// Session page: shows the session's channels, starts the run into a chosen session file,
    /// stops it, or goes back to the setup page.
    /// </summary>
    public class SessionViewModel : ViewModelBase
    {
        #region Constructor

        public SessionViewModel(Session session)
        {
            Session = session;

            // Can-execute is evaluated from the session's current state, not from a cached flag.
            StartCommand = new RelayCommand(a => { Start(); }, a => !Session.IsRunning);
            StopCommand = new RelayCommand(a => { Session.Stop(); }, a => Session.IsRunning);
            BackCommand = new RelayCommand(a => { OnMoveBackRequest(); }, a => !Session.IsRunning);
            ExitCommand = new RelayCommand(a => { base.OnRequestClose(); });
        }

        #endregion

        #region Events

        public event EventHandler MoveBackRequest;

        #endregion

        #region Public Properties

        public Session Session { get; private set; }

        public List<ScoringChannel> Channels
        {
            get { return Session.Channels; }
        }

        #endregion

        #region Commands

        public System.Windows.Input.ICommand StartCommand { get; private set; }

        public System.Windows.Input.ICommand StopCommand { get; private set; }

        public System.Windows.Input.ICommand BackCommand { get; private set; }

        public System.Windows.Input.ICommand ExitCommand { get; private set; }

        #endregion

        #region Private Methods

        private void Start()
        {
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.Filter = "Logging Session Files (*.nmf) | *.nmf";
            fileDialog.RestoreDirectory = true;

            // ShowDialog returns a nullable bool. Cancelling gives false, and the session is then
            // not started.
            if ((bool)fileDialog.ShowDialog())
            {
                Session.Start(fileDialog.FileName);
            }
        }

        private void OnMoveBackRequest()
        {
            // The handler is copied to a local first, so that it cannot become null between the
            // check and the call.
            var handler = MoveBackRequest;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
