/*
 * Drives the update window as a small state machine over pages, exposing the active page as
 * CurrentPage. The path runs checking, then either no update or show update, then download or
 * close. Each page's close request is handled by a matching handler that detaches itself, reads
 * UpdateMgr state to pick the next page, and sets CurrentPage. The window itself requests close at
 * every end of the path.
 */
using System;
using Welsaro.Components.MVVM;
using Welsaro.Components.Updates.Model;

namespace Welsaro.Components.Updates.ViewModel
{
    public class UpdatesWindowViewModel : ViewModelBase
    {
        #region Private

        private CheckingForUpdatePageViewModel _checkForUpdatePage;
        private UpdatesPageViewModelBase       _currentPage;
        private DownloadUpdatePageViewModel    _downloadUpdatePage;
        private NoUpdatePageViewModel          _noUpdatePage;
        private ShowUpdatePageViewModel        _showUpdatePage;
        private UpdateManager                  _updateMgr;

        #endregion

        #region Properties

        public UpdatesPageViewModelBase CurrentPage 
        {
            get { return _currentPage; }
            set
            {
                if ( _currentPage == value ) { return; }
                _currentPage = value;
                OnPropertyChanged( "CurrentPage" );
            }
        }

        public string ApplicationName 
        {
            // For an application named Editor this reads "Editor Update".
            get { return string.Format( "{0} Update", _updateMgr.ApplicationName ); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Starting here runs a full check, because CheckingForUpdatePageViewModel starts it in its
        /// constructor.
        /// </summary>
        public UpdatesWindowViewModel( UpdateManager updateMgr )
        {
            _updateMgr = updateMgr;

            _checkForUpdatePage = new CheckingForUpdatePageViewModel( _updateMgr );
            _checkForUpdatePage.RequestClose += OnCheckForUpdatePageRequestClose;

            CurrentPage = _checkForUpdatePage;
        }

        /// <summary>
        /// Lets a caller that already ran the check open directly at the show-update page. Any
        /// other page type leaves CurrentPage null and subscribes to nothing.
        /// </summary>
        public UpdatesWindowViewModel( UpdatesPageViewModelBase startPage )
        {
            _updateMgr = startPage.UpdateMgr;

            if ( startPage is ShowUpdatePageViewModel )
            {
                _showUpdatePage = startPage as ShowUpdatePageViewModel;
                _showUpdatePage.RequestClose += OnShowUpdatePageRequestClose;

                CurrentPage = _showUpdatePage;
            }
        }

        #endregion

        #region Private

        private void OnCheckForUpdatePageRequestClose( object sender, EventArgs e )
        {
            // Each handler detaches first, so a repeated close request from the same page is
            // ignored.
            _checkForUpdatePage.RequestClose -= OnCheckForUpdatePageRequestClose;
            
            // IsUpdateAvailable was set by the check that just completed before the page asked to
            // close.
            if ( _updateMgr.IsUpdateAvailable )
            {
                _showUpdatePage = new ShowUpdatePageViewModel( _updateMgr );
                _showUpdatePage.RequestClose += OnShowUpdatePageRequestClose;

                CurrentPage = _showUpdatePage;
            }
            else
            {
                _noUpdatePage = new NoUpdatePageViewModel( _updateMgr );
                _noUpdatePage.RequestClose += OnNoUpdatePageRequestClose;

                CurrentPage = _noUpdatePage;
            }
        }

        private void OnNoUpdatePageRequestClose( object sender, EventArgs e )
        {
            _noUpdatePage.RequestClose -= OnNoUpdatePageRequestClose;
            OnRequestClose( );
        }

        private void OnShowUpdatePageRequestClose( object sender, EventArgs e )
        {
            _showUpdatePage.RequestClose -= OnShowUpdatePageRequestClose;

            // ShowUpdatePageViewModel sets or clears this flag just before requesting close.
            if ( _updateMgr.UserWantsToUpdate )
            {
                _downloadUpdatePage = new DownloadUpdatePageViewModel( _updateMgr );
                _downloadUpdatePage.RequestClose += OnDownloadUpdatePageRequestClose;

                CurrentPage = _downloadUpdatePage;
            }
            else
            {
                OnRequestClose( );
            }
        }

        private void OnDownloadUpdatePageRequestClose( object sender, EventArgs e )
        {
            _downloadUpdatePage.RequestClose -= OnDownloadUpdatePageRequestClose;
            // Closing after the download ends or is cancelled; success can be read from
            // UpdateMgr.UpdateDownloadSuccessful.
            OnRequestClose( );
        }

        
        #endregion
    }
}
