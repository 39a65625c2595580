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
    /// The distribution of one direction's scores for every channel: per logical channel the share of
    /// valid scores (Percent) in each 0.1-wide MOS bin from 0 to 5 (DisplayXValue, the bin's lower
    /// bound), rebuilt as scores arrive.
    /// </summary>
    public class MosPDFTransferDirectionViewModel : ViewModelBase
    {
        private const int CHANNEL_COUNT = 6;
        private const int BINS = 50;

        private readonly List<IAudioQualityChannelReduced> _channels;
        private readonly AudioTransferDirection _direction;

        public MosPDFTransferDirectionViewModel(List<IAudioQualityChannelReduced> channels, AudioTransferDirection direction)
        {
            _channels = channels;
            _direction = direction;
            Channels = new ObservableCollection<ObservableCollection<MosPDFPoint>>(
                Enumerable.Range(0, CHANNEL_COUNT).Select(i => new ObservableCollection<MosPDFPoint>()));
            foreach (var channel in _channels)
                Stats(channel).StatsChanged += OnStatsChanged;
            Refresh();
        }

        public event EventHandler DataUpdated;

        public ObservableCollection<ObservableCollection<MosPDFPoint>> Channels { get; private set; }

        private AudioStats Stats(IAudioQualityChannelReduced channel)
        {
            return _direction == AudioTransferDirection.Downlink ? channel.DownlinkStats : channel.UplinkStats;
        }

        private void Refresh()
        {
            foreach (var channel in _channels.Where(channel => channel.LogicalChannelIndex < CHANNEL_COUNT))
            {
                var scores = Stats(channel).GetValidResults().Select(result => result.Score).ToList();
                var counts = new int[BINS];
                foreach (var score in scores)
                    counts[Math.Max(0, Math.Min(BINS - 1, (int)(score * 10)))]++;

                var points = Channels[(int)channel.LogicalChannelIndex];
                points.Clear();
                for (int bin = 0; bin < BINS; bin++)
                    points.Add(new MosPDFPoint(bin / 10.0, scores.Count == 0 ? 0 : 100.0 * counts[bin] / scores.Count));
            }
            DataUpdated?.Invoke(this, EventArgs.Empty);
        }

        private void OnStatsChanged(object sender, EventArgs e)
        {
            System.Windows.Application.Current?.Dispatcher.BeginInvoke(new Action(Refresh));
        }

        protected override void OnDispose()
        {
            foreach (var channel in _channels)
                Stats(channel).StatsChanged -= OnStatsChanged;
            base.OnDispose();
        }
    }

    public class MosPDFPoint
    {
        public MosPDFPoint(double displayXValue, double percent)
        {
            DisplayXValue = displayXValue;
            Percent = percent;
        }

        public double DisplayXValue { get; private set; }

        public double Percent { get; private set; }
    }
}
