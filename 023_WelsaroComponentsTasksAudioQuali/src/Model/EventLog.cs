using System;
using System.Collections.Generic;
using Welsaro.Components.Messages;

namespace Welsaro.Components.Tasks.AudioQuality.Model
{
    /// <summary>
    /// The run's event log shown beside the charts: the time each cycle was first scored, and per
    /// channel the score lines and the detected events (IsEvent). Changed follows each addition.
    /// </summary>
    public class EventLog
    {
        private readonly object _lock = new object();

        public EventLog(AudioQualityTaskManager manager)
        {
            TaskManager = manager;
        }

        public event EventHandler<EventArgs> Changed;

        public AudioQualityTaskManager TaskManager { get; private set; }

        public SortedDictionary<uint, DateTime> Cycles { get; } = new SortedDictionary<uint, DateTime>();

        public List<EventLogEntry> Entries { get; } = new List<EventLogEntry>();

        /// <summary>Only the first time given for a cycle is kept.</summary>
        public void AddCycle(uint cycleNumber, DateTime timeStampUTC)
        {
            lock (_lock)
            {
                if (Cycles.ContainsKey(cycleNumber))
                    return;
                Cycles.Add(cycleNumber, timeStampUTC);
            }
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public void AddEvent(uint channelIndex, UserEventMessage message, bool isEvent)
        {
            lock (_lock)
            {
                Entries.Add(new EventLogEntry(channelIndex, message, isEvent));
            }
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class EventLogEntry
    {
        public EventLogEntry(uint channelIndex, UserEventMessage message, bool isEvent)
        {
            ChannelIndex = channelIndex;
            Message = message;
            IsEvent = isEvent;
        }

        public uint ChannelIndex { get; private set; }

        public UserEventMessage Message { get; private set; }

        public bool IsEvent { get; private set; }
    }
}
