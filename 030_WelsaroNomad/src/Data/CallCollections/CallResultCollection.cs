using System;
using System.Collections.ObjectModel;
using System.Linq;
using Welsaro.Components.Messages;

namespace Welsaro.Nomad.Data.CallCollections
{
    /// <summary>
    /// The call results of a channel and the call performance figures a report shows for them.
    /// Bluetooth, landline and logical device errors are counted apart and are no call attempts.
    /// Of the attempts, SUCCESS, DROP and TERMINATED initiated a call, every other one failed to;
    /// retention and drops are shares of the initiated calls, the rest shares of all attempts.
    /// Each figure is computed when read.
    /// </summary>
    public class CallResultCollection : Collection<CallResultMessageBase>
    {
        public int TotalCount
        {
            get { return Count; }
        }

        public uint BCErrorCount
        {
            get { return CountOf(CallResult.BC_ERROR); }
        }

        public uint PhysicalLinkErrorCount
        {
            get { return CountOf(CallResult.PHYSICAL_LINK_ERROR); }
        }

        public uint LogicalDeviceErrorCount
        {
            get { return CountOf(CallResult.LOGICAL_DEVICE_ERROR); }
        }

        /// <summary>
        /// Sum of the calls' active durations.
        /// </summary>
        public TimeSpan TotalActiveCallDuration
        {
            get { return TimeSpan.FromSeconds(this.Sum(result => (double)result.ActualDuration)); }
        }

        /// <summary>
        /// Mean access (setup) time of the initiated calls, 0 without any.
        /// </summary>
        public float AverageAccessTimeSeconds
        {
            get
            {
                var initiated = Initiated.ToList();
                return initiated.Any() ? initiated.Average(result => result.AccessTime) : 0;
            }
        }

        public float SuccessfulInitiationPercent
        {
            get { return PercentOfAttempts(Initiated.Count()); }
        }

        public float FailedInitiationPercent
        {
            get { return PercentOfAttempts(Attempts.Count() - Initiated.Count()); }
        }

        /// <summary>
        /// Share of the initiated calls not dropped, 0 without any.
        /// </summary>
        public float SuccessfulRetentionPercent
        {
            get
            {
                var initiated = Initiated.ToList();
                return initiated.Any() ? (float)initiated.Count(result => result.Result != CallResult.DROP) / initiated.Count * 100 : 0;
            }
        }

        /// <summary>
        /// Share of the initiated calls dropped; NaN without any.
        /// </summary>
        public double DropPercent
        {
            get { return (double)CountOf(CallResult.DROP) / Initiated.Count() * 100; }
        }

        public float NoServicePercent
        {
            get { return PercentOfAttempts((int)CountOf(CallResult.NO_SERVICE)); }
        }

        public double VoicemailPercent
        {
            get { return PercentOfAttempts((int)CountOf(CallResult.VOICEMAIL)); }
        }

        public double BusyPercent
        {
            get { return PercentOfAttempts((int)CountOf(CallResult.BUSY)); }
        }

        public double FastBusyPercent
        {
            get { return PercentOfAttempts((int)CountOf(CallResult.FAST_BUSY)); }
        }

        public float AccessTimeoutPercent
        {
            get { return PercentOfAttempts((int)CountOf(CallResult.ACCESS_TIMEOUT)); }
        }

        public float InvalidAttemptPercent
        {
            get { return PercentOfAttempts((int)CountOf(CallResult.INVALID_ATTEMPT)); }
        }

        private System.Collections.Generic.IEnumerable<CallResultMessageBase> Attempts
        {
            get
            {
                return this.Where(result => result.Result != CallResult.BC_ERROR && result.Result != CallResult.PHYSICAL_LINK_ERROR
                    && result.Result != CallResult.LOGICAL_DEVICE_ERROR && result.Result != CallResult.PENDING && result.Result != CallResult.ACTIVE);
            }
        }

        private System.Collections.Generic.IEnumerable<CallResultMessageBase> Initiated
        {
            get
            {
                return this.Where(result => result.Result == CallResult.SUCCESS || result.Result == CallResult.DROP || result.Result == CallResult.TERMINATED);
            }
        }

        private uint CountOf(CallResult callResult)
        {
            return (uint)this.Count(result => result.Result == callResult);
        }

        private float PercentOfAttempts(int count)
        {
            var attempts = Attempts.Count();
            return attempts > 0 ? (float)count / attempts * 100 : 0;
        }
    }
}
