/*
 * Collects audio evaluation messages and computes average, max and min scores on request. The
 * statistics are not updated when items are added or removed. A caller must call CalculateStats
 * after changing the collection, and the stored values stay stale until then. Each statistic's
 * private setter raises StatisticChanged and then the collection's PropertyChanged, so a listener
 * bound to the collection sees each new value.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework.Devices;

namespace Welsaro.Nomad.Data.CallCollections
{
    public class AudioEvaluationResultCollection : ObservableCollection<AudioEvaluationMessage>
    {
        /// <summary>
        /// These fields hold the last computed results. Only CalculateStats writes them, through
        /// the private setters.
        /// </summary>
        private float _averageAudioScore;
        private float _maxAudioScore;
        private float _minAudioScore;

        public event EventHandler<GenericEventArgs<string>> StatisticChanged;

        /// <summary>
        /// The average counts only Normal messages, while max and min cover every message. On an empty
        /// collection Max and Min throw, and the catch sets them to 0.
        /// </summary>
        public void CalculateStats()
        {
            try
            {
                // For example, Normal scores of 3 and 4 plus one other score of 1 give an average
                // of 3.5, a max of 4 and a min of 1.
                var scores = this.Where(m => m.Classification == AudioEvaluationClassification.Normal);

                // The average is 0 when no message is classified Normal.
                AverageAudioScore = (scores.Count() > 0) ? scores.Average(m => m.Score) : 0;
            }
            catch (Exception)
            {
                AverageAudioScore = 0;
            }

            try
            {
                MaxAudioScore = this.Max(m => m.Score);
            }
            catch (Exception)
            {
                MaxAudioScore = 0;
            }

            try
            {
                MinAudioScore = this.Min(m => m.Score);
            }
            catch (Exception)
            {
                MinAudioScore = 0;
            }
        }

        protected void OnStatisticChanged(string statisticName)
        {
            if (StatisticChanged != null)
            {
                StatisticChanged(this, new GenericEventArgs<string>(statisticName));
            }
        }

        public float AverageAudioScore
        {
            get { return _averageAudioScore; }
            // The events are raised even when the value is unchanged, so each CalculateStats call
            // produces six notifications.
            private set
            {
                _averageAudioScore = value;
                OnStatisticChanged("AverageAudioScore");
                OnPropertyChanged(new PropertyChangedEventArgs("AverageAudioScore"));
            }
        }

        public float MaxAudioScore
        {
            get { return _maxAudioScore; }
            private set
            {
                _maxAudioScore = value;
                OnStatisticChanged("MaxAudioScore");
                OnPropertyChanged(new PropertyChangedEventArgs("MaxAudioScore"));
            }
        }

        public float MinAudioScore
        {
            get { return _minAudioScore; }
            private set
            {
                _minAudioScore = value;
                OnStatisticChanged("MinAudioScore");
                OnPropertyChanged(new PropertyChangedEventArgs("MinAudioScore"));
            }
        }
    }
}
