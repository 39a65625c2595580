using System;
using System.Collections.Generic;
using System.Linq;
using Welsaro.Components.Messages;
using Welsaro.Components.MVVM.Classes;

namespace Welsaro.Components.Tasks.AudioQuality.Model
{
    /// <summary>
    /// The scores of one transfer direction of a channel: every summary added since Initialize, and
    /// the average of the valid ones (those that the scoring classified; Error and NA are left out).
    /// StatsChanged follows each change.
    /// </summary>
    public class AudioStats : ObservableObject
    {
        private readonly object _lock = new object();

        public event EventHandler<EventArgs> StatsChanged;

        public List<MOSSummaryResultBaseMessage> AllResults { get; private set; } = new List<MOSSummaryResultBaseMessage>();

        private float averageMOS;
        public float AverageMOS
        {
            get { return averageMOS; }
            private set { SetProperty(ref averageMOS, value); }
        }

        /// <summary>The last recorded block of the direction, shown as the channel's waveform.</summary>
        private short[] lastRecordedData;
        public short[] LastRecordedData
        {
            get { return lastRecordedData; }
            set { SetProperty(ref lastRecordedData, value); }
        }

        public void Initialize()
        {
            lock (_lock)
            {
                AllResults = new List<MOSSummaryResultBaseMessage>();
                AverageMOS = 0;
            }
            OnStatsChanged();
        }

        public void AddScore(MOSSummaryResultBaseMessage message)
        {
            lock (_lock)
            {
                AllResults.Add(message);
                var valid = GetValidResults().ToList();
                AverageMOS = valid.Count > 0 ? valid.Average(result => result.Score) : 0;
            }
            OnStatsChanged();
        }

        public IEnumerable<MOSSummaryResultBaseMessage> GetValidResults()
        {
            lock (_lock)
            {
                return AllResults.Where(result => result.Classification != AudioClassification.Error &&
                                                  result.Classification != AudioClassification.NA).ToList();
            }
        }

        private void OnStatsChanged()
        {
            OnPropertyChanged(nameof(AllResults));
            StatsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
