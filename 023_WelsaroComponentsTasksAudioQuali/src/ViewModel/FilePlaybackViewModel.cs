using System.IO;
using System.Media;
using Welsaro.Components.MVVM;

namespace Welsaro.Components.Tasks.AudioQuality.ViewModel
{
    /// <summary>Plays a recorded WAV file in the playback window, named after the file.</summary>
    public class FilePlaybackViewModel : ViewModelBase
    {
        private readonly SoundPlayer _player;

        public FilePlaybackViewModel(string filePath)
        {
            DisplayName = Path.GetFileName(filePath);
            _player = new SoundPlayer(filePath);
            _player.Play();
        }

        public void StopPlayback()
        {
            _player.Stop();
        }
    }
}
