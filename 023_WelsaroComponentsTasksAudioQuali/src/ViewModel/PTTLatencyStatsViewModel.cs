/*
 * Presents eight PTT latency figures from a PTTLatencyStats object: minimum, maximum, average and
 * latest, for both TPT and PTH. Nothing is cached: each getter reads straight from the stats
 * object. The StatsChanged handler announces all eight properties together so the view refreshes
 * them as a set. The object can receive its stats in the constructor, or be built empty and given
 * stats later through Initialize; the getters need stats to be attached first.
 */
using Welsaro.Components.Tasks.AudioQuality.Model.PTT;
using Welsaro.Components.MVVM;
using System;

namespace Welsaro.Components.Tasks.AudioQuality.ViewModel
{
    public class PTTLatencyStatsViewModel : ViewModelBase
    {
        PTTLatencyStats _stats;

        public PTTLatencyStatsViewModel(PTTLatencyStats stats)
        {
            if (stats != null)
            {
                _stats = stats;
                _stats.StatsChanged += OnStatsChanged;
            }
        }
        /// <summary>
        /// Attaches no stats and subscribes to nothing, so Initialize has to run before the latency
        /// properties can return values.
        /// </summary>
        public PTTLatencyStatsViewModel()
        {
        }

        /// <summary>
        /// Attaches the given stats object and subscribes to its StatsChanged event; each call adds
        /// one more subscription to whichever object is passed.
        /// </summary>
        public void Initialize(PTTLatencyStats stats)
        {
            _stats = stats;
            _stats.StatsChanged += OnStatsChanged;
        }

        #region Public Properties

        public float MinTPTLatency
        {
            get
            {
                return _stats.MinTPTLatency;
            }
        }

        public float MaxTPTLatency
        {
            get
            {
                return _stats.MaxTPTLatency;
            }
        }

        public float AvgTPTLatency
        {
            get
            {
                return _stats.AvgTPTLatency;
            }
        }

        public float LastTPTLatency
        {
            get
            {
                return _stats.LastTPTLatency;
            }
        }

        public float MinPTHLatency
        {
            get
            {
                return _stats.MinPTHLatency;
            }
        }

        public float MaxPTHLatency
        {
            get
            {
                return _stats.MaxPTHLatency;
            }
        }

        public float AvgPTHLatency
        {
            get
            {
                return _stats.AvgPTHLatency;
            }
        }

        public float LastPTHLatency
        {
            get
            {
                return _stats.LastPTHLatency;
            }
        }

        #endregion

        #region Private Methods
        void OnStatsChanged(object sender, System.EventArgs e)
        {
            OnPropertyChanged("MinTPTLatency");
            OnPropertyChanged("MaxTPTLatency");
            OnPropertyChanged("AvgTPTLatency");
            OnPropertyChanged("LastTPTLatency");

            OnPropertyChanged("MinPTHLatency");
            OnPropertyChanged("MaxPTHLatency");
            OnPropertyChanged("AvgPTHLatency");
            OnPropertyChanged("LastPTHLatency");
        }
        #endregion
    }
}
