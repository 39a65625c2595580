/*
 * Dialog bound to an EventNotesViewModel passed in the constructor, which closes itself whenever
 * that view model raises RequestClose.
 */
using System;
using System.Windows;
using Welsaro.Components.Tasks.AudioQuality.ViewModel;

namespace Welsaro.Components.Tasks.AudioQuality.View
{
    /// <summary>
    /// Interaction logic for EditEventNotesView.xaml
    /// </summary>
    public partial class EditEventNotesView : Window
    {
        private EventNotesViewModel _viewModel;

        public EditEventNotesView(EventNotesViewModel viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
            // The view model decides when editing ends by raising RequestClose.
            _viewModel.RequestClose += new EventHandler(OnRequestClose);
            this.DataContext = _viewModel;
        }

        private void OnRequestClose(object sender, EventArgs e)
        {
            // Close must run on the UI thread, so off-thread requests are re-invoked synchronously
            // through the Dispatcher.
            if (!Dispatcher.CheckAccess())
            {
                Action<object, EventArgs> action = this.OnRequestClose;
                this.Dispatcher.Invoke(action, sender, e);
                return;
            }
            this.Close();
        }
    }
}
