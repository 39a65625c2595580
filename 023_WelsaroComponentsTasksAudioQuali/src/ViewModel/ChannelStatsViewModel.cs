/*
 * Reads its four values from the channel's downlink and uplink stats on each get, so it keeps no
 * copies that could go stale. A StatsChanged from either direction raises notices for all four
 * properties, since the handler does not tell which stats raised it. OnDispose detaches from both
 * stats.
 */
using System;
using Welsaro.Components.MVVM;

namespace Welsaro.Components.Tasks.AudioQuality.ViewModel
{
    /// <summary>
    /// A channel's score statistics: average MOS and number of scores for each direction, following
    /// the channel's downlink and uplink stats.
    /// </summary>
    public class ChannelStatsViewModel : ViewModelBase
    {
        private readonly IAudioQualityChannel _channel;

        public ChannelStatsViewModel(IAudioQualityChannel channel)
        {
            _channel = channel;
            _channel.DownlinkStats.StatsChanged += OnStatsChanged;
            _channel.UplinkStats.StatsChanged += OnStatsChanged;
        }

        public float DownlinkAverageMOS { get { return _channel.DownlinkStats.AverageMOS; } }

        /// <summary>
        /// Counts AllResults, not only the valid results that the direction charts use.
        /// </summary>
        public int DownlinkCount { get { return _channel.DownlinkStats.AllResults.Count; } }

        public float UplinkAverageMOS { get { return _channel.UplinkStats.AverageMOS; } }

        public int UplinkCount { get { return _channel.UplinkStats.AllResults.Count; } }

        /// <summary>
        /// Notices are raised on whatever thread raised StatsChanged; no dispatcher is used here.
        /// </summary>
        private void OnStatsChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(DownlinkAverageMOS));
            OnPropertyChanged(nameof(DownlinkCount));
            OnPropertyChanged(nameof(UplinkAverageMOS));
            OnPropertyChanged(nameof(UplinkCount));
        }

        protected override void OnDispose()
        {
            _channel.DownlinkStats.StatsChanged -= OnStatsChanged;
            _channel.UplinkStats.StatsChanged -= OnStatsChanged;
            base.OnDispose();
        }
    }
}
