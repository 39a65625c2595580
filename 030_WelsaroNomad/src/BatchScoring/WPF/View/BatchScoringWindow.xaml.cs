using System;
using System.ComponentModel;
using System.Windows;
using Welsaro.Nomad.BatchScoring.WPF.ViewModel;

namespace Welsaro.Nomad.BatchScoring.WPF.View
{
    /// <summary>
    /// The batch scoring wizard: shows the view model's current page, moves with its Next and
    /// Previous commands, closes when the view model asks and asks CanClose before closing.
    /// </summary>
    public partial class BatchScoringWindow : Window
    {
        private MainWindowViewModel _viewModel;

        public BatchScoringWindow(MainWindowViewModel viewModel)
        {
            InitializeComponent();

            _viewModel = viewModel;
            _viewModel.RequestClose += OnRequestClose;
            Closing += OnClosing;
            DataContext = _viewModel;
        }

        private void OnRequestClose(object sender, EventArgs e)
        {
            // A finished batch moves to the next page, and may close the window, from the
            // processor's thread; Close is only valid on the dispatcher thread.
            if (!Dispatcher.CheckAccess())
            {
                Action<object, EventArgs> action = OnRequestClose;
                Dispatcher.Invoke(action, sender, e);
                return;
            }

            Close();
        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            // During a run the view model asks whether to stop scoring; No keeps the window open.
            e.Cancel = !_viewModel.CanClose();
            // A stopped run still completes on its own thread and would ask a closed window to close.
            if (!e.Cancel)
            {
                _viewModel.RequestClose -= OnRequestClose;
            }
        }
    }
}
