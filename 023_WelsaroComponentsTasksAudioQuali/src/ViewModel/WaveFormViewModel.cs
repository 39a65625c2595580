using Welsaro.Components.MVVM;

namespace Welsaro.Components.Tasks.AudioQuality.ViewModel
{
    /// <summary>
    /// The samples of a recorded block drawn as a waveform, and the sample being played.
    /// </summary>
    public class WaveFormViewModel : ViewModelBase
    {
        private short[] data;
        private uint playbackPosition;

        public WaveFormViewModel(short[] data)
        {
            this.data = data;
        }

        public short[] Data
        {
            get { return data; }
            set { SetProperty(ref data, value); }
        }

        public uint PlaybackPosition
        {
            get { return playbackPosition; }
            set { SetProperty(ref playbackPosition, value); }
        }
    }
}
