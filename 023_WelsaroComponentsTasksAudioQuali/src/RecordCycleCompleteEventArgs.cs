/*
 * Immutable event data for a finished recording cycle: its UTC timestamp, cycle number, input
 * level and scoring Result, all set once by the constructor and read-only afterwards.
 */
namespace Welsaro.Components.Tasks.AudioQuality
{
    using System;
    using Welsaro.Components.MOS;

    public class RecordCycleCompleteEventArgs : EventArgs
    {
        public RecordCycleCompleteEventArgs(DateTime timeStampUTC, uint cycle, uint inputLevel, Result result)
        {
            this.TimeStampUTC = timeStampUTC;
            this.Cycle = cycle;
            this.InputLevel = inputLevel;
            this.Result = result;
        }

        public DateTime TimeStampUTC
        {
            get;
            private set;
        }

        public uint Cycle
        {
            get;
            private set;
        }

        public uint InputLevel
        {
            get;
            private set;
        }

        public Result Result
        {
            get;
            private set;
        }
    }

}
