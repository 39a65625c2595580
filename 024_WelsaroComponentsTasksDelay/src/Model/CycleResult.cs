/*
 * Pairs the per-sample delay results of one measurement cycle with that cycle's statistics
 * message. Both values are set once in the constructor and are read-only afterwards.
 */
using Welsaro.Components.Messages;
using System.Collections.Generic;

namespace Welsaro.Components.Tasks.Delay.Model
{
    public class CycleResult
    {
        public CycleResult(IEnumerable<DelayResultMessage> results, DelayCycleStatsMessage stats)
        {
            this.Samples = results;
            this.Stats = stats;
        }

        public IEnumerable<DelayResultMessage> Samples { get; private set; }
        public DelayCycleStatsMessage Stats { get; private set; }
    }
}
