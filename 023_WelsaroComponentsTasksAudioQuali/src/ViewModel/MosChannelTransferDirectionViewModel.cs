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
    /// The scores of one direction for every channel in one chart: a line per logical channel
    /// (Channels[index]), rebuilt from the channels' stats while the chart is shown.
    /// </summary>
    public class MosChannelTransferDirectionViewModel : ViewModelBase
    {
        private const int CHANNEL_COUNT = 6;

        private readonly List<IAudioQualityChannelReduced> _channels;
        private readonly AudioTransferDirection _direction;

        public MosChannelTransferDirectionViewModel(List<IAudioQualityChannelReduced> channels, AudioTransferDirection direction)
        {
            _channels = channels;
            _direction = direction;
            Channels = new ObservableCollection<ObservableCollection<MosLinkData>>(
                Enumerable.Range(0, CHANNEL_COUNT).Select(i => new ObservableCollection<MosLinkData>()));
            foreach (var channel in _channels)
                Stats(channel).StatsChanged += OnStatsChanged;
        }

        public event EventHandler DataUpdated;

        public ObservableCollection<ObservableCollection<MosLinkData>> Channels { get; private set; }

        public bool IsActive { get; private set; }

        /// <summary>Set while the chart opens in a pop-up window, which shows it after a wait.</summary>
        public bool IsLoadingPopUpWindow { get; set; }

        /// <summary>Set to rebuild the series at the next update without waiting for the rebuild interval.</summary>
        public bool IgnoreTimeSpan { get; set; }

        public void SetActiveShow(bool isActive)
        {
            IsActive = isActive;
            if (isActive)
                Refresh();
        }

        public void RefreshBindings(bool ignoreTimeSpan)
        {
            IgnoreTimeSpan = ignoreTimeSpan;
            Refresh();
        }

        private AudioStats Stats(IAudioQualityChannelReduced channel)
        {
            return _direction == AudioTransferDirection.Downlink ? channel.DownlinkStats : channel.UplinkStats;
        }

        private void Refresh()
        {
            foreach (var channel in _channels.Where(channel => channel.LogicalChannelIndex < CHANNEL_COUNT))
            {
                var line = Channels[(int)channel.LogicalChannelIndex];
                line.Clear();
                foreach (var result in Stats(channel).GetValidResults())
                    line.Add(new MosLinkData(result.CycleNumber, result.Score));
            }
            DataUpdated?.Invoke(this, EventArgs.Empty);
        }

        private void OnStatsChanged(object sender, EventArgs e)
        {
            if (IsActive)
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
