/*
 * Playback window for a FilePlaybackViewModel that marks
 * AudioQualityTaskManager.IsPlaybackWindowOpen while it exists and stops playback as it closes.
 * The flag is set in the constructor and cleared in the Closing handler.
 */
using System.ComponentModel;
using System.Windows;
using Welsaro.Components.Tasks.AudioQuality.ViewModel;
using Welsaro.Components.Tasks.AudioQuality.Model;

namespace Welsaro.Components.Tasks.AudioQuality.View
{
    /// <summary>
    /// Interaction logic for FilePlaybackWindow.xaml
    /// </summary>
    public partial class FilePlaybackWindow : Window
    {
        private FilePlaybackViewModel _viewModel;

        public FilePlaybackWindow(FilePlaybackViewModel viewModel)
        {
            InitializeComponent();
            // Set before the window is shown, so the flag is already true from construction
            // onward.
            AudioQualityTaskManager.IsPlaybackWindowOpen = true;
            this.Closing += new CancelEventHandler(FilePlaybackWindow_Closing);

            _viewModel = viewModel;
            // If reading DisplayName throws, for example because viewModel is null, the title
            // falls back to "File Playback".
            try
            {
                this.Title = _viewModel.DisplayName;
            }
            catch { this.Title = "File Playback"; }

            this.DataContext = _viewModel;
        }

        private void FilePlaybackWindow_Closing(object sender, CancelEventArgs e)
        {
            // Runs on Closing, so playback is stopped before the window is gone.
            AudioQualityTaskManager.IsPlaybackWindowOpen = false;
            if (_viewModel != null)
            {
                _viewModel.StopPlayback();
            }
        }
    }
}
