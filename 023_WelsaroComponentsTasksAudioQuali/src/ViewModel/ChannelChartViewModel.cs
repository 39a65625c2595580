/*
 * Keeps two point collections in step with one channel's downlink and uplink stats, and opens a
 * playback window for a chosen result. The constructor subscribes to both stats' StatsChanged.
 * While IsActive is set, each event queues RefreshScores on the given dispatcher, which clears and
 * refills both collections and then raises DataUpdated. SetActiveShow(true) refreshes at once, so
 * a chart that was hidden while scores arrived is current again when shown. OnDispose removes both
 * subscriptions.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using log4net;
using Welsaro.Components.Messages;
using Welsaro.Components.MVVM;
using Welsaro.Components.Tasks.AudioQuality.Model;
using Welsaro.Components.Tasks.AudioQuality.View;

namespace Welsaro.Components.Tasks.AudioQuality.ViewModel
{
    /// <summary>
    /// The score chart of one channel: the downlink scores (collection 0) and the uplink scores
    /// (collection 1), refreshed on the dispatcher from the channel's stats while the chart is shown.
    /// A clicked point plays its recording.
    /// </summary>
    public class ChannelChartViewModel : ViewModelBase
    {
        private static readonly ILog LogTo = LogManager.GetLogger(typeof(ChannelChartViewModel));

        private readonly IAudioQualityChannelReduced _channel;
        private readonly Dispatcher _dispatcher;

        public ChannelChartViewModel(IAudioQualityChannelReduced channel, Dispatcher dispatcher)
        {
            _channel = channel;
            _dispatcher = dispatcher;
            // Both collections exist from construction, so bindings to Scores[0] and Scores[1]
            // never meet a null collection.
            Scores = new[] { new ObservableCollection<SummaryResultViewModel>(), new ObservableCollection<SummaryResultViewModel>() };
            _channel.DownlinkStats.StatsChanged += OnStatsChanged;
            _channel.UplinkStats.StatsChanged += OnStatsChanged;
        }

        public event EventHandler DataUpdated;

        /// <summary>Downlink, then uplink.</summary>
        public ObservableCollection<SummaryResultViewModel>[] Scores { get; private set; }

        public bool IsActive { get; private set; }

        /// <summary>
        /// Hiding only clears the flag; the collections keep their last contents until the next
        /// refresh.
        /// </summary>
        public void SetActiveShow(bool isActive)
        {
            IsActive = isActive;
            if (isActive)
                RefreshScores();
        }

        /// <summary>
        /// DataUpdated fires only after both collections are refilled, so a handler sees both
        /// directions current together.
        /// </summary>
        public void RefreshScores()
        {
            Fill(Scores[0], _channel.DownlinkStats);
            Fill(Scores[1], _channel.UplinkStats);
            DataUpdated?.Invoke(this, EventArgs.Empty);
        }

        public void PlaybackFile(MOSSummaryResultBaseMessage message)
        {
            // While AudioQualityTaskManager.IsPlaybackWindowOpen is set, a click opens no further
            // window.
            if (AudioQualityTaskManager.IsPlaybackWindowOpen)
                return;
            // A result with no file name, or whose file no longer exists, is logged and skipped
            // rather than opened.
            if (string.IsNullOrEmpty(message.FileName) || !File.Exists(message.FileName))
            {
                LogTo.WarnFormat("No recording to play for cycle {0}: {1}", message.CycleNumber, message.FileName);
                return;
            }
            // Invoke blocks until the window has been built and shown on the dispatcher's thread.
            _dispatcher.Invoke(new Action(() => new FilePlaybackWindow(new FilePlaybackViewModel(message.FileName)).Show()));
        }

        private void Fill(ObservableCollection<SummaryResultViewModel> scores, AudioStats stats)
        {
            // The results are copied to a list first, so reading the stats is finished before the
            // bound collection is cleared.
            var results = stats.AllResults.ToList();
            scores.Clear();
            foreach (var result in results)
                scores.Add(new SummaryResultViewModel(result, this));
        }

        private void OnStatsChanged(object sender, EventArgs e)
        {
            // Events that arrive while the chart is hidden are dropped; SetActiveShow(true)
            // catches up with a full refresh.
            if (IsActive)
                _dispatcher.BeginInvoke(new Action(RefreshScores));
        }

        protected override void OnDispose()
        {
            _channel.DownlinkStats.StatsChanged -= OnStatsChanged;
            _channel.UplinkStats.StatsChanged -= OnStatsChanged;
            base.OnDispose();
        }
    }
}
