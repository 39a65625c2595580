/*
 * Base for per-direction charts over a list of channels. It keeps one point series per logical
 * channel index and fills each series from that channel's valid results through the subclass's
 * GetPoints. The constructor subscribes to the chosen direction's StatsChanged on every channel,
 * each event queues Refresh on the application dispatcher, and OnDispose unsubscribes the same
 * stats. Refresh raises DataUpdated once, after every series has been rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Welsaro.Components.Messages;
using Welsaro.Components.MVVM;
using Welsaro.Components.Tasks.AudioQuality.Model;

namespace Welsaro.Components.Tasks.AudioQuality.ViewModel
{
    /// <summary>
    /// One direction's scores for every channel in one chart: a series per logical channel
    /// (Channels[index]), rebuilt from the channels' valid scores by Refresh and, as scores
    /// arrive, on the application's dispatcher.
    /// </summary>
    public abstract class MosTransferDirectionViewModelBase<TPoint> : ViewModelBase
    {
        /// <summary>
        /// Channels always holds this many series; a channel whose LogicalChannelIndex is 6 or
        /// higher is left out of the chart.
        /// </summary>
        private const int CHANNEL_COUNT = 6;

        private readonly List<IAudioQualityChannelReduced> _channels;
        private readonly AudioTransferDirection _direction;

        protected MosTransferDirectionViewModelBase(List<IAudioQualityChannelReduced> channels, AudioTransferDirection direction)
        {
            _channels = channels;
            _direction = direction;
            // All series are created up front, so indexing by logical channel in Refresh stays in
            // range for every index below the count.
            Channels = new ObservableCollection<ObservableCollection<TPoint>>(
                Enumerable.Range(0, CHANNEL_COUNT).Select(i => new ObservableCollection<TPoint>()));
            foreach (var channel in _channels)
                Stats(channel).StatsChanged += OnStatsChanged;
        }

        public event EventHandler DataUpdated;

        public ObservableCollection<ObservableCollection<TPoint>> Channels { get; private set; }

        /// <summary>The series of one channel from its valid scores.</summary>
        protected abstract IEnumerable<TPoint> GetPoints(List<MOSSummaryResultBaseMessage> results);

        private AudioStats Stats(IAudioQualityChannelReduced channel)
        {
            // Any direction other than Downlink selects the uplink stats.
            return _direction == AudioTransferDirection.Downlink ? channel.DownlinkStats : channel.UplinkStats;
        }

        protected void Refresh()
        {
            // Series whose index has no channel in the list stay empty; two channels with the same
            // index share one series, and the later one in the list wins.
            foreach (var channel in _channels.Where(channel => channel.LogicalChannelIndex < CHANNEL_COUNT))
            {
                var series = Channels[(int)channel.LogicalChannelIndex];
                series.Clear();
                foreach (var point in GetPoints(Stats(channel).GetValidResults().ToList()))
                    series.Add(point);
            }
            DataUpdated?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnStatsChanged(object sender, EventArgs e)
        {
            // When there is no current application, the change is dropped; subclasses may filter
            // before calling this.
            System.Windows.Application.Current?.Dispatcher.BeginInvoke(new Action(Refresh));
        }

        protected override void OnDispose()
        {
            foreach (var channel in _channels)
                Stats(channel).StatsChanged -= OnStatsChanged;
            base.OnDispose();
        }
    }
}
