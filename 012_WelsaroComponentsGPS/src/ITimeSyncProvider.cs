using System;

namespace Welsaro.Components.Time
{
    /// <summary>
    /// A source of the time (a GPS receiver) that the PC clock is set from.
    /// </summary>
    public interface ITimeSyncProvider
    {
        event EventHandler<TimeSyncDoneEventArgs> TimeSyncDone;
        event EventHandler<TimeDeltaDoneEventArgs> TimeDeltaDone;

        void StartTimeSync();
        void GetTimeDelta();
        void CancelTimeSync(object stateinfo);
    }

    public class TimeSyncDoneEventArgs : EventArgs
    {
        public TimeSyncDoneEventArgs(bool success, string message)
        {
            Success = success;
            Message = message;
        }

        public bool Success { get; private set; }
        public string Message { get; private set; }
    }

    public class TimeDeltaDoneEventArgs : EventArgs
    {
    }
}
