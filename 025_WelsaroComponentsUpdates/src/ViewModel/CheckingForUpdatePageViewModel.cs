/*
 * Shows the first page, which starts the version check as soon as it is constructed and asks to
 * close when the check finishes, whatever its result.
 */
using System;
using Welsaro.Components.Updates.Model;

namespace Welsaro.Components.Updates.ViewModel
{
    public class CheckingForUpdatePageViewModel : UpdatesPageViewModelBase
    {
        #region Constructor

        public CheckingForUpdatePageViewModel( UpdateManager mgr ) : base( mgr )
        {
            Status = string.Format( "Checking for {0} update", UpdateMgr.ApplicationName );

            CheckForUpdate( );
        }

        #endregion

        #region Private 

        private void CheckForUpdate( )
        {
            // Subscribing before starting the check ensures a check that finishes quickly still
            // reaches this handler.
            UpdateMgr.VersionFileDownloadCompleted += OnUpdateMgrVersionFileDownloadCompleted;
            UpdateMgr.CheckForUpdate( );
        }

        private void OnUpdateMgrVersionFileDownloadCompleted( object sender, EventArgs e )
        {
            // The window view model reads UpdateMgr.IsUpdateAvailable after this close request to
            // choose the next page.
            OnRequestClose( );
        }

        #endregion
    }
}
