/*
 * Holds the live state of one delay-measurement channel and routes each finished cycle both to
 * subscribers and to a per-channel log file. The constructor copies audio levels, index and
 * metadata from a channel descriptor. Start then creates the log folder and opens a
 * TaskChannelLogger, which AddCycle, AddCycleStats, AddCycleDetails and GetMessageList all use, so
 * Start has to come first. Stats and sample events are raised before the same messages are written
 * to the log. Observable properties raise a change notification on every set so bound views
 * refresh.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Welsaro.Components.Tasks.Delay.Model
{
    public class DelayTaskChannel
        : Welsaro.Components.MVVM.Classes.ObservableObject, Welsaro.Components.TaskFramework.Devices.ITaskChannel
    {

        private int _currentCycle;
        private int _cycleProgress;
        private int _inputLevel;
        private int _outputLevel;
        private string _state;

        /// <summary>
        /// Input level comes from the task's destination-channel setting and output level from its
        /// source-channel setting; both go through the property setters, so change notifications
        /// already fire during construction.
        /// </summary>
        public DelayTaskChannel(DelayChannelDescriptor descriptor)
        {
            InputLevel = descriptor.TaskDescriptor.DestinationChannelInputLevel;
            OutputLevel = descriptor.TaskDescriptor.SourceChannelOutputLevel;
            ChannelDescriptor = descriptor;
            LogicalChannelIndex = descriptor.LogicalChannelIndex;
            MetaData = descriptor.MetaData;
            TaskDescriptor = descriptor.TaskDescriptor;
        }

        #region Properties
        /// <summary>
        /// These setters raise a notification even when the new value equals the old one.
        /// </summary>
        public string State
        {
            get { return _state; }
            set
            {
                _state = value;
                OnPropertyChanged("State");
            }
        }

        public int CurrentCycle
        {
            get
            {
                return _currentCycle;
            }
            set
            {
                _currentCycle = value;
                OnPropertyChanged("CurrentCycle");
            }
        }

        public int CycleProgress
        {
            get
            {
                return _cycleProgress;
            }
            set
            {
                _cycleProgress = value;
                OnPropertyChanged("CycleProgress");
            }
        }

        public int InputLevel
        {
            get
            {
                return _inputLevel;
            }
            set
            {
                _inputLevel = value;
                OnPropertyChanged("InputLevel");
            }
        }

        public int OutputLevel
        {
            get
            {
                return _outputLevel;
            }
            set
            {
                _outputLevel = value;
                OnPropertyChanged("OutputLevel");
            }
        }

        public DelayChannelDescriptor ChannelDescriptor { get; private set; }
        #endregion

        #region Events
        /// <summary>
        /// StatsUpdated and ResultsUpdated fire before the matching messages are logged;
        /// CycleResult fires last, after both.
        /// </summary>
        public event EventHandler<Welsaro.Components.TaskFramework.Devices.GenericEventArgs<Welsaro.Components.Messages.DelayCycleStatsMessage>> StatsUpdated;
        public event EventHandler<Welsaro.Components.TaskFramework.Devices.GenericEventArgs<IEnumerable<Welsaro.Components.Messages.DelayResultMessage>>> ResultsUpdated;
        public event EventHandler<Welsaro.Components.TaskFramework.Devices.GenericEventArgs<CycleResult>> CycleResult;
        #endregion

        #region Public Functions
        /// <summary>
        /// Builds the log path from the session log file and stores the two guids. For logFilePath
        /// logs\run.txt and LogicalChannelIndex 0 the folder is logs\run\Channel 1 and the file is
        /// logs\run\Channel 1\run_1.txt, so channel numbers in paths start at 1.
        /// </summary>
        public void Start(string logFilePath, Guid sessionGuid, Guid campaignGuid)
        {
            SessionGuid = sessionGuid;
            CampaignGuid = campaignGuid;
            var asd = new DirectoryInfo($@"{Path.GetDirectoryName(logFilePath)}\{Path.GetFileNameWithoutExtension(logFilePath)}\Channel {LogicalChannelIndex + 1}");

            // Create runs only when the folder is missing, so channels of one session share the
            // run folder while each gets its own Channel N subfolder.
            if (!asd.Exists)
                asd.Create();

            // Interpolating asd yields the path the DirectoryInfo was built from.
            string logFile = $@"{asd}\{Path.GetFileNameWithoutExtension(logFilePath)}_{LogicalChannelIndex + 1}.txt";
            Logger = new Welsaro.Components.TaskFramework.Channels.TaskChannelLogger(logFile, this);
            // Until this runs Logger is null, and every method that logs or reads messages depends
            // on it.
            Logger.Open();
        }
        public void Stop()
        {
            // Guarded so Stop can be called on a channel that was never started.
            if (Logger != null)
                Logger.Close();
        }

        /// <summary>
        /// Stats are handled first, samples only when present, and the CycleResult event last, so a
        /// CycleResult subscriber can rely on the stats and detail events for this cycle having
        /// already fired.
        /// </summary>
        public void AddCycle(CycleResult result)
        {
            AddCycleStats(result.Stats);
            if (result.Samples != null)
            {
                AddCycleDetails(result.Samples);
            }
            OnCycleResult(result);
        }

        public void AddCycleStats(Welsaro.Components.Messages.DelayCycleStatsMessage stats)
        {
            OnStatsUpdated(stats);
            Logger.LogMessage(stats);
        }

        public void AddCycleDetails(IEnumerable<Welsaro.Components.Messages.DelayResultMessage> resultList)
        {
            // The sequence is handed to subscribers first and then enumerated to log each message
            // in order.
            OnResultsUpdated(resultList);
            foreach (var message in resultList)
                Logger.LogMessage(message);
        }

        #endregion

        #region Private Helper Methods
        private void OnStatsUpdated(Welsaro.Components.Messages.DelayCycleStatsMessage message)
        {
            // Copying the delegate to a local keeps a concurrent unsubscribe between the null
            // check and the call from leaving a null handler; the two helpers below follow the
            // same pattern.
            var handler = StatsUpdated;
            if (handler != null)
                handler(this, new Welsaro.Components.TaskFramework.Devices.GenericEventArgs<Welsaro.Components.Messages.DelayCycleStatsMessage>(message));
        }

        private void OnResultsUpdated(IEnumerable<Welsaro.Components.Messages.DelayResultMessage> results)
        {
            var handler = ResultsUpdated;
            if (handler != null)
                handler(this, new Welsaro.Components.TaskFramework.Devices.GenericEventArgs<IEnumerable<Welsaro.Components.Messages.DelayResultMessage>>(results));
        }

        private void OnCycleResult(CycleResult result)
        {
            var handler = CycleResult;
            if (handler != null)
                handler(this, new Welsaro.Components.TaskFramework.Devices.GenericEventArgs<CycleResult>(result));
        }
        #endregion

        #region TaskChannel Implementation
        public event EventHandler<System.ComponentModel.PropertyChangedEventArgs> ActiveItemPropertyChanged;
        public event EventHandler<Welsaro.Components.TaskFramework.Devices.GenericEventArgs<string>> MessageFromChannel;
        public event EventHandler RequestNewGps;
        public event EventHandler<EventArgs> ActiveItemFinished;
        public event EventHandler<EventArgs> ActiveItemStarted;
        public event Welsaro.Components.TaskFramework.Tasks.TaskMessageEventHandler Warning;
        public event Welsaro.Components.TaskFramework.Tasks.TaskMessageEventHandler Error;

        public Welsaro.Components.TaskFramework.Tasks.Interfaces.ITaskWorkItem ActiveItem
        {
            get; set;
        }

        public Guid CampaignGuid
        {
            get; private set;
        }

        public List<Welsaro.Components.Messages.IMessage> GetMessageList()
        {
            // Returns a new list built from the logger's messages, so later logging does not
            // change the caller's list; Start must have run.
            return new List<Welsaro.Components.Messages.IMessage>(Logger.Messages);
        }

        public string LogFilePath
        {
            get; private set;
        }

        public Welsaro.Components.TaskFramework.Channels.TaskChannelLogger Logger
        {
            get; private set;
        }

        public uint LogicalChannelIndex { get; set; }

        public System.Reactive.Subjects.Subject<Welsaro.Components.TaskFramework.Tasks.Interfaces.ITaskWorkItem> ActiveItemChanged
        {
            get; set;
        }

        public Welsaro.Components.TaskFramework.ChannelMetaData MetaData { get; set; }

        public System.Threading.ManualResetEvent ReadyWaitEvent { get; private set; }

        public Guid SessionGuid
        {
            get; private set;
        }

        public Welsaro.Components.TaskFramework.Tasks.TaskDescriptor TaskDescriptor { get; set; }
        public Guid TaskDescriptorGuid { get; set; }

        public Welsaro.Components.TaskFramework.ITaskChannelViewModel GetViewModel()
        {
            // A new view model is created on each call.
            return new Welsaro.Components.Tasks.Delay.UI.WPF.ViewModel.DelayTaskChannelViewModel(this);
        }

        public void UpdateGpsProvider(Welsaro.Components.GPS.IGPSProvider newProvider)
        {
            
        } 
        #endregion
    }
}
