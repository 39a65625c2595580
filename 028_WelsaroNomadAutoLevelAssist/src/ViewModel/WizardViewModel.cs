/*
 * Drives the auto-level wizard. It creates one session shared by all pages, starts on the audio
 * server page, and moves between pages through commands or through a page's own ShowNextPage
 * event. Each move applies the current page's changes, unhooks and unflags that page, and asks it
 * for the next or previous page. It then hooks and flags the new page and calls OnPageShown, while
 * a null next page ends the wizard by requesting close.
 */
using Welsaro.Components.AudioServer;
using Welsaro.Components.MVVM;
using Welsaro.Components.Tasks.AudioQuality;
using Welsaro.Nomad.AutoLevelAssist.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Welsaro.Nomad.AutoLevelAssist.ViewModel
{
    /// <summary>
    /// View model that will manage showing the different panes of the auto level assist wizard.
    /// </summary>
    public class WizardViewModel : ViewModelBase
    {
        #region Private Members

        private WizardPageViewModelBase _currentPage;

        #endregion Private Members

        public WizardViewModel(List<AudioQualityChannelDescriptor> channels, List<AudioServerInfo> availableServers, AudioServerInfo selectedServer)
        {
            Session = new AutoLevelAssistSession(channels, availableServers, selectedServer);            
            // The first page is assigned directly, so flagging it as current, subscribing to its
            // ShowNextPage and calling OnPageShown happen only for pages reached by navigation.
            CurrentPage = new AudioServerPageViewModel(Session);

            ShowNextPageCommand = new RelayCommand(
                param => ShowNextPage(),
                param => CanShowNextPage());

            ShowPreviousPageCommand = new RelayCommand(
                param => ShowPreviousPage(),
                param => CanShowPreviousPage());

            CancelCommand = new RelayCommand(a => Cancel());
        }

        #region Public Properties

        public AutoLevelAssistSession Session { get; private set; }
        public ObservableCollection<WizardPageViewModelBase> Pages { get; private set; }
        public WizardPageViewModelBase CurrentPage
        {
            get
            {
                return _currentPage;
            }

            private set
            {
                _currentPage = value;
                OnPropertyChanged("CurrentPage");
            }
        }

        public ICommand ShowNextPageCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public ICommand ShowPreviousPageCommand { get; private set; }

        #endregion Public Properties
        
        #region Private Methods

        private void ShowNextPage()
        {
            // ApplyChanges runs before GetNextPage, so a page can base its choice on the values it
            // has just written to the session.
            CurrentPage.ApplyChanges();                       

            // Unsubscribing keeps a page that has been left from moving the wizard through its
            // ShowNextPage event.
            CurrentPage.ShowNextPage -= OnShowNextPage;
            CurrentPage.IsCurrentPage = false;

            CurrentPage = CurrentPage.GetNextPage();            
            if (CurrentPage != null)
            {
                CurrentPage.IsCurrentPage = true;
                CurrentPage.ShowNextPage += OnShowNextPage;
                CurrentPage.OnPageShown();
            }
            else
            {
                // A page ends the wizard by returning null from GetNextPage.
                OnRequestClose();
            }
        }

        private bool CanShowNextPage()
        {
            if (CurrentPage == null)
            {
                return false;
            }

            return CurrentPage.CanShowNextPage;
        }

        private void ShowPreviousPage()
        {
            CurrentPage.ApplyChanges();
            
            CurrentPage.ShowNextPage -= OnShowNextPage;
            CurrentPage.IsCurrentPage = false;

            // Unlike ShowNextPage there is no null check here, so GetPreviousPage must return a
            // page.
            CurrentPage = CurrentPage.GetPreviousPage();
            CurrentPage.IsCurrentPage = true;

            CurrentPage.ShowNextPage += OnShowNextPage;
            CurrentPage.OnPageShown();
        }

        private bool CanShowPreviousPage()
        {
            if (CurrentPage == null )
            {
                return false;
            }

            return CurrentPage.CanShowPreviousPage;
        }

        private void Cancel()
        {
            // Only the current page is told about the close, so it can stop work such as a running
            // uplink check.
            CurrentPage.OnCloseRequested();
            OnRequestClose();
        }

        private void OnShowNextPage(object sender, EventArgs e)
        {
            ShowNextPage();
        }

        #endregion Private Methods
    }
}
