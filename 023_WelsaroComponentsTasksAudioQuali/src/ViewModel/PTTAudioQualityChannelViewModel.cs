using Welsaro.Components.Tasks.AudioQuality.Model.PTT;

namespace Welsaro.Components.Tasks.AudioQuality.ViewModel
{
    /// <summary>
    /// The channel view of a PTT call-setup or latency task: the audio-quality channel view plus the
    /// latency statistics, joined once the channel has started.
    /// </summary>
    public class PTTAudioQualityChannelViewModel : AudioQualityChannelViewModel
    {
        public PTTAudioQualityChannelViewModel(PTTAudioQualityChannel channel)
            : base(channel)
        {
        }

        public PTTLatencyStatsViewModel LatencyStatsViewModel { get; } = new PTTLatencyStatsViewModel();

        public void InitializeStats(PTTLatencyStats stats)
        {
            LatencyStatsViewModel.Initialize(stats);
        }
    }
}
