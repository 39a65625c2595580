/*
 * Shows the minimum, maximum and average PTH latency from a PTTLatencyStats object, each divided
 * by 1000 when read, so a stored 2500 appears as 2.5. The constructor subscribes to StatsChanged,
 * so every stats update announces all three properties as changed.
 */
using Welsaro.Components.Tasks.AudioQuality.Model.PTT;
using Welsaro.Components.MVVM;
using System;

namespace Welsaro.Components.Tasks.AudioQuality.ViewModel
{
    public class PTTLatencyTargetViewModel : ViewModelBase
    {
        PTTLatencyStats _stats;

        public PTTLatencyTargetViewModel(PTTLatencyStats stats)
        {
            _stats = stats;
            _stats.StatsChanged += OnStatsChanged;
        }

        #region Public Properties

        public float MinPTHLatency
        {
            get
            {
                // This is float division, so fractional parts are kept: 750 becomes 0.75.
                return _stats.MinPTHLatency / 1000;
            }
        }

        public float MaxPTHLatency
        {
            get
            {
                return _stats.MaxPTHLatency / 1000;
            }
        }

        public float AvgPTHLatency
        {
            get
            {
                return _stats.AvgPTHLatency / 1000;
            }
        }
        #endregion

        #region Private Methods
        void OnStatsChanged(object sender, EventArgs e)
        {

            OnPropertyChanged("MinPTHLatency");
            OnPropertyChanged("MaxPTHLatency");
            OnPropertyChanged("AvgPTHLatency");

        }
        #endregion
    }
}
