/*
 * Download page: its constructor starts the installer download and translates the manager's
 * progress into a megabyte text and a percentage for binding. The page asks to close when the
 * download completes or when the user cancels it.
 */
using System;
using System.Windows.Input;
using Welsaro.Components.MVVM;
using Welsaro.Components.Updates.Model;

namespace Welsaro.Components.Updates.ViewModel
{
    public class DownloadUpdatePageViewModel : UpdatesPageViewModelBase
    {
        #region Private

        private RelayCommand  _cancelUpdateCommand;
        private int           _downloadProgressPercent;
        private string        _downloadProgressText;

        #endregion

        #region Properties

        public string DownloadProgressText 
        {
            get { return _downloadProgressText; }
            private set
            {
                // Equal values return early so no redundant PropertyChanged is raised; the percent
                // setter works the same way.
                if ( _downloadProgressText == value ) { return; }
                _downloadProgressText = value;
                OnPropertyChanged( "DownloadProgressText" );
            }
        }

        public int DownloadProgressPercent 
        {
            get { return _downloadProgressPercent; }
            private set
            {
                if ( _downloadProgressPercent == value ) { return; }
                _downloadProgressPercent = value;
                OnPropertyChanged( "DownloadProgressPercent" );
            }
        }

        public ICommand CancelUpdateCommand 
        { 
            get 
            {
                if ( _cancelUpdateCommand == null )
                {
                    // Created once on first access; the command parameter is ignored.
                    _cancelUpdateCommand = new RelayCommand( param => CancelUpdate( ) );
                }

                return _cancelUpdateCommand;
            }
        }

        #endregion

        #region Private commands

        private void CancelUpdate( )
        {
            // Clearing the flag before cancelling keeps a later DownloadUpdateFile call from
            // starting again without a fresh approval.
            UpdateMgr.UserWantsToUpdate = false;
            UpdateMgr.CancelUpdateDownload( );

            // Cancelling also completes the download, which calls OnRequestClose a second time.
            // The window view model detaches on the first request, so that second request is not
            // handled again.
            OnRequestClose( );
        }

        #endregion

        #region Constructor

        public DownloadUpdatePageViewModel( UpdateManager mgr ) : base( mgr )
        {
            Status = string.Format( "Downloading {0} update", UpdateMgr.ApplicationName );

            UpdateMgr.UpdateFileDownloadProgressChanged += OnUpdateFileDownloadProgressChanged;
            UpdateMgr.UpdateFileDownloadCompleted += OnUpdateFileDownloadCompleted;
            // The window creates this page only after UserWantsToUpdate is set, which
            // DownloadUpdateFile requires.
            UpdateMgr.DownloadUpdateFile( );
        }

        #endregion

        #region Private

        private void OnUpdateFileDownloadProgressChanged( object sender, EventArgs e )
        {
            // Byte counts are cast to float so the division keeps fractions: 3670016 and 10485760
            // bytes show as "3.50 MB/10.00 MB".
            var mbReceived = (float) UpdateMgr.UpdateDownloadBytesReceived;
            var mbExpected = (float) UpdateMgr.UpdateDownloadBytesExpected;

            DownloadProgressText = string.Format( "{0:0.00} MB/{1:0.00} MB", 
                mbReceived/1048576,
                mbExpected/1048576 );

            DownloadProgressPercent = UpdateMgr.UpdateDownloadProgressPercent;
        }

        private void OnUpdateFileDownloadCompleted( object sender, EventArgs e )
        {
            OnRequestClose( );
        }

        #endregion
    }
}
