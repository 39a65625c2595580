/*
 * Keeps running latency figures for one PTT channel. The constructor subscribes to the channel's
 * TPT and PTH result events. Each result updates its own set of four figures under one shared
 * lock, and StatsChanged is raised once that lock is released.
 */
using System;
using Welsaro.Components.Messages;
using Welsaro.Components.Messages.PTT;
using Welsaro.Components.TaskFramework.Devices;

namespace Welsaro.Components.Tasks.AudioQuality.Model.PTT
{
    /// <summary>
    /// Minimum, maximum, average and last of a PTT channel's talk-permit (TPT) and push-to-hear (PTH)
    /// latencies, taken from the channel's latency results; StatsChanged follows each result.
    /// </summary>
    public class PTTLatencyStats
    {
        private readonly object _lock = new object();
        /// <summary>
        /// Number of TPT results seen so far. It marks the first result, which seeds the minimum
        /// and maximum, and it is the divisor of the running average.
        /// </summary>
        private int _tptCount;
        private int _pthCount;

        public PTTLatencyStats(PTTAudioQualityChannel channel)
        {
            channel.TPTLatencyResult += (sender, e) => AddTPT(e.ArgValue.LatencyMS);
            channel.PTHLatencyResult += (sender, e) => AddPTH(e.ArgValue.LatencyMS);
        }

        public event EventHandler<EventArgs> StatsChanged;

        /// <summary>
        /// Every figure stays 0 until the first result of its kind arrives.
        /// </summary>
        public float MinTPTLatency { get; private set; }
        public float MaxTPTLatency { get; private set; }
        public float AvgTPTLatency { get; private set; }
        public float LastTPTLatency { get; private set; }

        public float MinPTHLatency { get; private set; }
        public float MaxPTHLatency { get; private set; }
        public float AvgPTHLatency { get; private set; }
        public float LastPTHLatency { get; private set; }

        private void AddTPT(float latency)
        {
            lock (_lock)
            {
                _tptCount++;
                // On the first result the minimum and maximum both take that latency; otherwise
                // the starting 0 would stay the minimum for good.
                MinTPTLatency = _tptCount == 1 ? latency : Math.Min(MinTPTLatency, latency);
                MaxTPTLatency = _tptCount == 1 ? latency : Math.Max(MaxTPTLatency, latency);
                // Running mean without keeping a sum: results 100 and 200 give 0 + (100 - 0) / 1 =
                // 100, then 100 + (200 - 100) / 2 = 150.
                AvgTPTLatency += (latency - AvgTPTLatency) / _tptCount;
                LastTPTLatency = latency;
            }
            StatsChanged?.Invoke(this, EventArgs.Empty);
        }

        private void AddPTH(float latency)
        {
            lock (_lock)
            {
                _pthCount++;
                MinPTHLatency = _pthCount == 1 ? latency : Math.Min(MinPTHLatency, latency);
                MaxPTHLatency = _pthCount == 1 ? latency : Math.Max(MaxPTHLatency, latency);
                AvgPTHLatency += (latency - AvgPTHLatency) / _pthCount;
                LastPTHLatency = latency;
            }
            StatsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
