using System;
using System.Windows;
using Welsaro.Nomad.UplinkScoring.ViewModel;

namespace Welsaro.Nomad.UplinkScoring.View
{
    /// <summary>
    /// Uplink scoring: shows the view model's current page (setup, then session) and closes when the
    /// view model asks.
    /// </summary>
    public partial class UplinkScoringWindow : Window
    {
        private UplinkScoringViewModel _viewModel;

        public UplinkScoringWindow(UplinkScoringViewModel viewModel)
        {
            InitializeComponent();

            _viewModel = viewModel;
            _viewModel.RequestClose += OnRequestClose;
            DataContext = _viewModel;
        }

        private void OnRequestClose(object sender, EventArgs e)
        {
            if (!Dispatcher.CheckAccess())
            {
                Action<object, EventArgs> action = OnRequestClose;
                Dispatcher.Invoke(action, sender, e);
                return;
            }

            _viewModel.RequestClose -= OnRequestClose;
            Close();
        }
    }
}
