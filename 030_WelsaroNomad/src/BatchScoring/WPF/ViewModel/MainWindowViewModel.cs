/*
 * Hosts the wizard. It holds the current page, listens to its close, next, previous and
 * property-change events, and swaps pages using the page's own GetNextPage and GetPreviousPage.
 * The config mode chooses the starting page. Setting the current page to null closes the window,
 * which is how a page ends the flow. CanClose asks before exiting while a run page is still
 * scoring.
 */
using System.ComponentModel;
using Welsaro.Nomad.BatchScoring.Core;
using Welsaro.Components.MVVM;
using System.Windows;

namespace Welsaro.Nomad.BatchScoring.WPF.ViewModel
{
	public class MainWindowViewModel : ViewModelBase
	{
		#region Page Setting
		private PageViewModelBase _currentPage;
		public PageViewModelBase CurrentPage
		{
			get
			{
				return _currentPage;
			}
			set
			{
				// Unhooks the old page first, so a replaced page's late events cannot drive
				// navigation.
				if(_currentPage != null)
				{
					_currentPage.RequestClose -= this.PageRequestClose;
					_currentPage.RequestNextPage -= this.GetNextPage;
					_currentPage.RequestPreviousPage -= this.GetPreviousPage;
					_currentPage.PropertyChanged -= this.OnPageChanged;
				}

				_currentPage = value;

				if(_currentPage != null)
				{
					_currentPage.RequestClose += this.PageRequestClose;
					_currentPage.RequestNextPage += this.GetNextPage;
					_currentPage.RequestPreviousPage += this.GetPreviousPage;
					_currentPage.PropertyChanged += this.OnPageChanged;
					this.DisplayName = _currentPage.DisplayName;
				}
				else
				{
					// A null page means the flow is finished, so the window is asked to close.
					OnRequestClose();
				}
				OnPropertyChanged("CurrentPage");
			}
		}
		#endregion

		#region Navigation Commands
		public System.Windows.Input.ICommand NextPageCommand { get; private set; }
		public System.Windows.Input.ICommand PreviousPageCommand { get; private set; }

		private void GetNextPage()
		{
			if(!CanGetNextPage())
				return;
			// Order matters here. OnPageLeave lets the old page write its edits into the shared
			// config before the next page is built from it.
			if(this.CurrentPage != null)
				this.CurrentPage.OnPageLeave();
			this.CurrentPage = this.CurrentPage.GetNextPage();
			if (this.CurrentPage != null)
			{
				this.CurrentPage.OnPageDisplayed();
				this.DisplayName = this.CurrentPage.DisplayName;
			}
		}

		private bool CanGetNextPage()
		{
			if(this.CurrentPage == null)
				return false;
			// A non-empty Error blocks Next even when the page has set CanGetNextPage. On the
			// config page, reading Error also refreshes the status text.
			if(!string.IsNullOrEmpty(this.CurrentPage.Error))
				return false;
			return this.CurrentPage.CanGetNextPage;
		}

		private void GetPreviousPage()
		{
			if(this.CurrentPage != null)
				this.CurrentPage.OnPageLeave();
			// Unlike Next, this path has no Error check, so a page with invalid input can still go
			// back.
			this.CurrentPage = this.CurrentPage.GetPreviousPage();
			if (this.CurrentPage != null)
			{
				this.CurrentPage.OnPageDisplayed();
				this.DisplayName = this.CurrentPage.DisplayName;
			}
		}

		private bool CanGetPreviousPage()
		{
			if(this.CurrentPage == null)
				return false;
			return this.CurrentPage.CanGetPreviousPage;
		}
		#endregion

		#region Can Close
		public bool CanClose()
		{
			if(this.CurrentPage == null)
				return true;
			// Only a run page that is still scoring triggers the prompt. No cancels the close, and
			// Yes stops the session before allowing it.
			if(CurrentPage is RunPageViewModelBase && (CurrentPage as RunPageViewModelBase).IsRunning)
			{
				if(MessageBox.Show("Do you want to stop scoring and exit the application?",
					"Stop Request", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.No)
					return false;
				(CurrentPage as RunPageViewModelBase).StopSession();
			}
			return true;
		}
		#endregion

		#region Event Handlers

		private void GetNextPage(object sender, System.EventArgs e)
		{
			GetNextPage();
		}

		private void GetPreviousPage(object sender, System.EventArgs e)
		{
			GetPreviousPage();
		}

		private void PageRequestClose(object sender, System.EventArgs e)
		{
			OnRequestClose();
		}

		private void OnPageChanged(object sender, PropertyChangedEventArgs e)
		{
			switch(e.PropertyName)
			{
			case "DisplayName":
				// Keeps the window title in step when a page renames itself, as the run page does
				// after an output file is chosen.
				DisplayName = _currentPage.DisplayName;
				break;
			}
		}
		#endregion

		public MainWindowViewModel(BatchProcessConfig config)
		{
			// Any other mode leaves CurrentPage null, so the OnPageDisplayed call below throws
			// NullReferenceException.
			switch(config.Mode)
			{
			case BatchScoringMode.USE_EXISTING_FILE:
				// This page starts scoring in its own constructor, before OnPageDisplayed is
				// called.
				this.CurrentPage = new ExistingRunPageViewModel(config);
				break;
			case BatchScoringMode.CREATE_NEW_FILE:
				this.CurrentPage = new BatchConfigViewModel(config);
				break;
			}
			this.CurrentPage.OnPageDisplayed();
			NextPageCommand = new RelayCommand(delegate { GetNextPage(); }, delegate { return CanGetNextPage(); });
			PreviousPageCommand = new RelayCommand(delegate { GetPreviousPage(); }, delegate { return CanGetPreviousPage(); });
		}
	}
}
