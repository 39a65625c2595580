using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using Welsaro.Components.AudioServer.WPF.ViewModel;

namespace Welsaro.Components.ConnectionAssistant.UI.WPF.View
{
    /// <summary>
    /// Interaction logic for EditAudioServerSettingsWindow.xaml
    /// </summary>
    public partial class EditAudioServerSettingsWindow : MetroWindow
    {
        private AudioServerSetupViewModel _viewModel = null;

        public EditAudioServerSettingsWindow(AudioServerSetupViewModel viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
            DataContext = _viewModel;
        }

        /// <summary>
        /// Keeps the window open while the settings fail validation, so a dialog closed by OK
        /// always leaves AreSettingsValid true, and ShowDialog returns true.
        /// </summary>
        private void OnOKButtonClick(object sender, RoutedEventArgs e)
        {
            _viewModel.ValidateSettings(false);
            if (false == _viewModel.AreSettingsValid)
            {
                return;
            }

            DialogResult = true;
        }

        /// <summary>
        /// Closes without validating, and ShowDialog returns false, so the caller applies nothing
        /// even when settings validated earlier.
        /// </summary>
        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
