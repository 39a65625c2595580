using Welsaro.Components.MVVM;
using Welsaro.Nomad.AutoLevelAssist.Model;
using System;
using System.Linq;

namespace Welsaro.Nomad.AutoLevelAssist.ViewModel
{
    /// <summary>
    /// A base view model for wizard pages to extend.
    /// </summary>
    public abstract class WizardPageViewModelBase : ViewModelBase
    {
        #region Private Members
        
        private bool _canShowNextPage;
        private bool _canShowPreviousPage;

        #endregion Private Members

        /// <summary>
        /// Every page shares one session, which carries state between pages because pages are
        /// recreated on each move.
        /// </summary>
        public WizardPageViewModelBase(AutoLevelAssistSession session)
        {
            Session = session;
        }

        #region Public Properties

        /// <summary>
        /// Set only by the wizard; pages check it to ignore events that arrive after they stop
        /// being shown.
        /// </summary>
        public bool IsCurrentPage { get; set; }

        public bool CanShowNextPage
        {
            get
            {
                return _canShowNextPage;
            }

            protected set
            {
                _canShowNextPage = value;
                OnPropertyChanged("CanShowNextPage");
            }
        }

        public bool CanShowPreviousPage
        {
            get
            {
                return _canShowPreviousPage;
            }

            protected set
            {
                _canShowPreviousPage = value;
                OnPropertyChanged("CanShowPreviousPage");
            }
        }

        #endregion Public Properties

        #region Protected Properties        
        
        protected AutoLevelAssistSession Session { get; private set; }

        #endregion Protected Properties

        #region Events

        /// <summary>
        /// Event invoked when the view model wants to display the next page in the wizard.
        /// </summary>
        public event EventHandler ShowNextPage;

        #endregion Events

        #region Overrides

        /// <summary>
        /// Called when the user presses the close button or the cancel button is pressed.  Use when you need 
        /// to make sure something gets stopped while navigating away from the wizard (e.g. cutting channels).
        /// Will only be called on the currently displayed page.
        /// </summary>
        public virtual void OnCloseRequested()
        {
            // Intentionally blank
        }

        #endregion Overrides

        #region Public Methods

        /// <summary>
        /// Returning null from GetNextPage makes the wizard close.
        /// </summary>
        public abstract WizardPageViewModelBase GetNextPage();
        public abstract WizardPageViewModelBase GetPreviousPage();

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Lets a page advance itself, for instance when background work completes.
        /// </summary>
        protected void OnShowNextPage()
        {
            EventHandler handler = ShowNextPage;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion Protected Methods

        #region Virtual Methods
        
        /// <summary>
        /// Called when this page is shown.  Useful for kick-off tasks (e.g. starting auto-level assist).
        /// </summary>
        public virtual void OnPageShown()
        {
            // Intentionally blank
        }

        #endregion Virtual Methods
    }
}
