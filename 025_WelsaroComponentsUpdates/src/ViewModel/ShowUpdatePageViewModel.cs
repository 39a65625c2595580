/*
 * Tells the user an update exists, shows both versions as strings, and records the user's decision
 * in UpdateMgr.UserWantsToUpdate before asking to close. The window view model reads that flag in
 * its close handler to decide between the download page and closing.
 */
using System.Windows.Input;
using Welsaro.Components.MVVM;
using Welsaro.Components.Updates.Model;

namespace Welsaro.Components.Updates.ViewModel
{
    public class ShowUpdatePageViewModel : UpdatesPageViewModelBase
    {
        #region Private

        private string _currentVersion;
        private RelayCommand  _doneCommand;
        private RelayCommand  _downloadUpdateCommand;
        private string _latestVersion;

        #endregion

        #region Properties

        public string CurrentVersion 
        {
            get { return _currentVersion; }
            private set
            {
                // Equal values return early so no redundant PropertyChanged is raised;
                // LatestVersion behaves the same way.
                if ( _currentVersion == value ) { return; }
                _currentVersion = value;
                OnPropertyChanged( "CurrentVersion" );
            }
        }

        public string LatestVersion 
        {
            get { return _latestVersion; }
            private set
            {
                if ( _latestVersion == value ) { return; }
                _latestVersion = value;
                OnPropertyChanged( "LatestVersion" );
            }
        }

        public ICommand DownloadUpdateCommand 
        { 
            get 
            {
                if ( _downloadUpdateCommand == null )
                {
                    // Both commands are created once on first access and ignore their parameter.
                    _downloadUpdateCommand = new RelayCommand( param => SetDownloadFlag( ) );
                }

                return _downloadUpdateCommand;
            }
        }
        
        public ICommand DoneCommand 
        { 
            get 
            {
                if ( _doneCommand == null )
                {
                    _doneCommand = new RelayCommand( param => ClearDownloadFlag( ) );
                }

                return _doneCommand;
            }
        }

        #endregion

        #region Private commands

        private void SetDownloadFlag( )
        {
            // The flag is set before OnRequestClose because the window's close handler reads it
            // synchronously to pick the next page.
            UpdateMgr.UserWantsToUpdate = true;
            OnRequestClose( );
        }

        private void ClearDownloadFlag( )
        {
            // Clearing the flag makes the window close instead of starting a download.
            UpdateMgr.UserWantsToUpdate = false;
            OnRequestClose( );
        }

        #endregion

        #region Constructor

        public ShowUpdatePageViewModel( UpdateManager mgr ) : base( mgr )
        {
            Status = string.Format( "An update for {0} is available", UpdateMgr.ApplicationName );
            CurrentVersion = UpdateMgr.CurrentVersion.ToString( );
            // Requires a finished check that set LatestVersion; it is null before any check has
            // succeeded.
            LatestVersion = UpdateMgr.LatestVersion.ToString( );
        }

        #endregion
    }
}
