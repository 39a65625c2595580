/*
 * Holds the entries of the task manager's event log whose ChannelIndex matches the
 * LogicalChannelIndex of one of the given channels. Entries is filled at construction, and each
 * Changed event queues a full refill on the application dispatcher. Without an event log, nothing
 * is subscribed and Entries stays empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Welsaro.Components.MVVM;
using Welsaro.Components.Tasks.AudioQuality.Model;

namespace Welsaro.Components.Tasks.AudioQuality.ViewModel
{
    /// <summary>
    /// The run's event log beside the charts: the entries of the task manager's event log for the
    /// charted channels, newest last.
    /// </summary>
    public class EventLogViewModel : ViewModelBase
    {
        private readonly EventLog _eventLog;
        private readonly HashSet<uint> _channelIndexes;

        public EventLogViewModel(AudioQualityTaskManager taskManager, List<IAudioQualityChannelReduced> channels)
        {
            _eventLog = taskManager.EventLog;
            // A set makes duplicate channel indexes collapse and turns each entry's check into a
            // hash lookup.
            _channelIndexes = new HashSet<uint>(channels.Select(channel => channel.LogicalChannelIndex));
            if (_eventLog != null)
            {
                _eventLog.Changed += OnEventLogChanged;
                Refresh();
            }
        }

        public ObservableCollection<EventLogEntry> Entries { get; } = new ObservableCollection<EventLogEntry>();

        private void Refresh()
        {
            // The log's entries are copied and filtered before the bound collection is cleared, so
            // the collection is empty only for the moment of the refill.
            var entries = _eventLog.Entries.ToList().Where(entry => _channelIndexes.Contains(entry.ChannelIndex)).ToList();
            Entries.Clear();
            foreach (var entry in entries)
                Entries.Add(entry);
        }

        private void OnEventLogChanged(object sender, EventArgs e)
        {
            // When there is no current application, the change is dropped and Entries keeps its
            // old contents.
            System.Windows.Application.Current?.Dispatcher.BeginInvoke(new Action(Refresh));
        }

        protected override void OnDispose()
        {
            if (_eventLog != null)
                _eventLog.Changed -= OnEventLogChanged;
            base.OnDispose();
        }
    }
}
