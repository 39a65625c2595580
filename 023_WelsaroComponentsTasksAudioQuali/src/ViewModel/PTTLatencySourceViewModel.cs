/*
 * Exposes the minimum, maximum and average TPT latency from a PTTLatencyStats object to a bound
 * view, reading each value live from that object on every get. The constructor subscribes to the
 * object's StatsChanged event. Each time that event fires, the view model announces all three
 * properties as changed so that bindings read them again.
 */
using Welsaro.Components.Tasks.AudioQuality.Model.PTT;
using Welsaro.Components.MVVM;
using System;

namespace Welsaro.Components.Tasks.AudioQuality.ViewModel
{
    public class PTTLatencySourceViewModel : ViewModelBase
    {
        public PTTLatencyStats _stats;

        public PTTLatencySourceViewModel(PTTLatencyStats stats)
        {
            if (stats != null)
            {
                _stats = stats;
                _stats.StatsChanged += OnStatsChanged;
            }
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
        #endregion

        #region Private Methods
        /// <summary>
        /// Announces all three properties on every event, whichever value actually moved.
        /// </summary>
        void OnStatsChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("MinTPTLatency");
            OnPropertyChanged("MaxTPTLatency");
            OnPropertyChanged("AvgTPTLatency");

        }
        #endregion
    }
}
