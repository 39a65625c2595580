/*
 * Common base for the update pages, giving each page a bindable Status message and the shared
 * UpdateManager that every page reads and updates.
 */
using Welsaro.Components.MVVM;
using Welsaro.Components.Updates.Model;

namespace Welsaro.Components.Updates.ViewModel
{
    public abstract class UpdatesPageViewModelBase : ViewModelBase
    {
        #region Private

        private string _status;
        /// <summary>
        /// Protected internal so the window view model can take the manager from a page it receives
        /// as its start page.
        /// </summary>
        protected internal UpdateManager UpdateMgr { get; private set; }

        #endregion

        #region Properties

        public string Status 
        {
            get { return _status; }
            protected set
            {
                // Equal values return early so no redundant PropertyChanged is raised.
                if ( _status == value ) { return; }
                _status = value;
                OnPropertyChanged( "Status" );
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// All pages created for one window share the same manager instance, so state written by
        /// one page is seen by the next.
        /// </summary>
        public UpdatesPageViewModelBase( UpdateManager updateManager )
        {
            UpdateMgr = updateManager;
        }

        #endregion
    }
}
