/*
 * Runs one audio quality measurement channel from start to stop. Start resets statistics, builds
 * the per-channel log path, creates the optional AFS logger and the channel logger, and may dial
 * over Bluetooth. Stop waits for the last cycle's score, closes the logs, hangs up and releases
 * IMS clients. Recording and sourcing cycle callbacks pass summary messages to ProcessScore,
 * which, under a lock, rebuilds each message with a fresh GPS-stamped header, logs it, adds it to
 * the downlink or uplink statistics and raises the matching score event. A channel can also
 * forward its recorded scores to consumer channels, which re-tag them with their own needed
 * direction. A DirectSound buffer wrapped in MonitorChannel replays recorded files while live
 * monitoring is on.
 */
using DirectSound = Microsoft.DirectX.DirectSound;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Text;
using System.Threading;
using Welsaro.Components.Messages;
using Welsaro.Components.MOS;
using Welsaro.Components.OLSClient;
using Welsaro.Components.Scoring;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.TaskFramework.Tasks;
using Welsaro.Components.TaskFramework.Tasks.Interfaces;
using Welsaro.Components.Tasks.AudioQuality.Model;
using ImsClientLib;
using Welsaro.Components.Tasks.AudioQuality.ViewModel;
using Welsaro.Components.WaveData;
using Miroria.Components.Hardware;
using System.Windows.Interop;
using System.Windows;
using Welsaro.Components.MVVM.Classes;
using log4net;
using System.IO;
using Welsaro.Components.Tasks.AudioQuality.Model.IMS.Interfaces;
using Miroria.Components.Shared;
using System.Xml.Linq;
using Welsaro.Components.GPS;
namespace Welsaro.Components.Tasks.AudioQuality
{
    public class AudioQualityChannel : ObservableObject
        , IAudioQualityChannel, IScoreConsumer, IScoreProvider, IAudioQualityChannelReduced
    {
        /// <summary>
        /// The logger name is the class name followed by a space, as written by the format string.
        /// </summary>
        private log4net.ILog LogTo = log4net.LogManager.GetLogger(String.Format("{0} ", typeof(AudioQualityChannel).Name));

        private ITaskWorkItem _activeItem;

        /// <summary>
        /// Holds either this channel's own client or the shared client from SharedCompnentInfo;
        /// CleanupIms compares references to decide whether to dispose it.
        /// </summary>
        public ImsClient ImsClient;
        /// <summary>
        /// Static, so one value is shared by every channel: the last shared client that CleanupIms
        /// destroyed. Another channel that still holds a reference to it then skips destroying it a
        /// second time.
        /// </summary>
        private static ImsClient _releasedSharedClient;
        private AFSLogger _afsLogger = null;
        /// <summary>
        /// Set in the constructor by an as-cast of TaskDescriptor. InitAFS, InitScoreProvider,
        /// SubscribeToScoreProvider, CheckAudioMonitor and OnSourceCycleCompleted dereference it
        /// without a null check, so the channel needs an AQTaskDescriptor.
        /// </summary>
        private AQTaskDescriptor _aqTaskDescriptor = null;
        /// <summary>
        /// Assigned only in Start, and only for a MobileAQTaskDescriptor. While it is null, the
        /// last-cycle check in the three-argument OnRecordCycleCompleted and the Bluetooth audio
        /// disconnect never run.
        /// </summary>
        private AQTaskDescriptor _taskDescriptor = null;
        private MonitorChannel _audioMonitor = null;
        /// <summary>
        /// Counts consecutive non-Normal classifications for event detection in UpdateEventLogger;
        /// Start sets it back to zero.
        /// </summary>
        private uint _consecutiveNullMOSScores = 0;
        /// <summary>
        /// Counts consecutive Silence classifications; the third in a row triggers a Bluetooth call
        /// transfer.
        /// </summary>
        private int _consecutiveSilenceCount = 0;
        private IGPSProvider _gpsProvider;
        private bool _isLiveMonitoringEnabled = false;
        private bool _isRecording = false;
        private bool _isSourcing = false;
        /// <summary>
        /// Created in Start only when the selected device and the CollectUplinkScores setting call
        /// for it; it feeds downloaded scores back through OnUplinkScores.
        /// </summary>
        private UplinkScoreTracker _uplinkScoreTracker;
        /// <summary>
        /// True only when a GPS provider was given at construction. GetMessageHeader raises
        /// RequestNewGps only in that case.
        /// </summary>
        private bool _hadGpsOnStartup;

        /// <summary>
        /// Serialises ProcessScore, which is reached from cycle callbacks, uplink score downloads
        /// and scores forwarded by a provider channel.
        /// </summary>
        private object _processLock = new object();

        public event EventHandler<EventArgs> ActiveItemFinished;
        public event EventHandler<System.ComponentModel.PropertyChangedEventArgs> ActiveItemPropertyChanged;
        public event EventHandler<EventArgs> ActiveItemStarted;

        /// <summary>
        /// Raised by ProcessScore with the rebuilt message, inside the processing lock.
        /// </summary>
        public event EventHandler<GenericEventArgs<MOSSummaryResultBaseMessage>> OnDownlinkScore;
        public event EventHandler<GenericEventArgs<MOSSummaryResultBaseMessage>> OnUplinkScore;

        public event TaskMessageEventHandler Error;
        public event TaskMessageEventHandler Warning;
        public event EventHandler<GenericEventArgs<string>> MessageFromChannel;
        /// <summary>
        /// Raised by GetMessageHeader with null event args whenever a channel that started with GPS
        /// has no usable fix.
        /// </summary>
        public event EventHandler RequestNewGps;

        private AudioServerManager audioServerMgr;
        public AudioServerManager AudioServerMgr
        {
            get { return audioServerMgr; }
            set { SetProperty(ref audioServerMgr, value, "AudioServerMgr"); }
        }
        private AudioQualityTaskManager taskManager;
        public AudioQualityTaskManager TaskManager
        {
            get { return taskManager; }
            set { SetProperty(ref taskManager, value, "TaskManager"); }
        }
        private AudioQualityChannelDescriptor channelDescriptor;
        public AudioQualityChannelDescriptor ChannelDescriptor
        {
            get { return channelDescriptor; }
            set { SetProperty(ref channelDescriptor, value, "ChannelDescriptor"); }
        }
        private uint currentCycle;
        public uint CurrentCycle
        {
            get { return currentCycle; }
            set { SetProperty(ref currentCycle, value, "CurrentCycle"); }
        }
        private IAudioChannel audioChannel;
        public IAudioChannel AudioChannel
        {
            get { return audioChannel; }
            private set { SetProperty(ref audioChannel, value, "AudioChannel"); }
        }
        private string referenceFilePath;
        public string ReferenceFilePath
        {
            get { return referenceFilePath; }
            set { SetProperty(ref referenceFilePath, value, "ReferenceFilePath"); }
        }
        private AudioStats downlinkStats;
        public AudioStats DownlinkStats
        {
            get { return downlinkStats; }
            set { SetProperty(ref downlinkStats, value, "DownlinkStats"); }
        }
        private AudioStats uplinkStats;
        public AudioStats UplinkStats
        {
            get { return uplinkStats; }
            private set { SetProperty(ref uplinkStats, value, "UplinkStats"); }
        }
        public bool IsLiveMonitoringEnabled
        {
            get { return _isLiveMonitoringEnabled; }
            // Monitor is called with the current value on every set, even when the value does not
            // change. Failures are logged and not rethrown, so the flag can read true while the
            // monitor is not playing.
            set
            {
                SetProperty(ref _isLiveMonitoringEnabled, value, "IsLiveMonitoringEnabled");
                try
                {
                    if (_audioMonitor != null)
                        _audioMonitor.Monitor(_isLiveMonitoringEnabled);
                }
                catch (Exception e)
                {
                    LogTo.Error("Failed to enable live monitoring", e);
                }
            }
        }

        public bool IsSourcing
        {
            get { return _isSourcing; }
            // Bypasses SetProperty, so no property change is raised; only a change to true posts a
            // channel message.
            internal set
            {
                _isSourcing = value;

                if (_isSourcing)
                    OnChannelMessage(String.Format("Started sourcing for cycle {0}", CurrentCycle));
            }
        }
        public bool IsRecording
        {
            get { return _isRecording; }
            // Same pattern as IsSourcing: no property change, and a message only when recording
            // starts.
            internal set
            {
                _isRecording = value;

                if (_isRecording)
                    OnChannelMessage(String.Format("Started recording for cycle {0}",CurrentCycle));
            }
        }
        private string status;
        public string Status
        {
            get { return status; }
            set { SetProperty(ref status, value, "Status"); }
        }
        private TaskChannelLogger logger;
        public TaskChannelLogger Logger
        {
            get { return logger; }
            private set { SetProperty(ref logger, value, "Logger"); }
        }
        private Guid campaignGuid;
        public Guid CampaignGuid
        {
            get { return campaignGuid; }
            private set { SetProperty(ref campaignGuid, value, "CampaignGuid"); }
        }
        private string logFilePath;
        public string LogFilePath
        {
            get { return logFilePath; }
            private set { SetProperty(ref logFilePath, value, "LogFilePath"); }
        }
        /// <summary>
        /// Raised with the channel's logical index when a start resets its statistics.
        /// </summary>
        public event EventHandler<GenericEventArgs<uint>> ResetStatistics;

        /// <summary>
        /// The score charts see the channel as an IAudioQualityChannelReduced.
        /// </summary>
        string IAudioQualityChannelReduced.LogFilePath
        {
            // Routes through the private setter, so interface users still raise the property
            // change.
            get { return LogFilePath; }
            set { LogFilePath = value; }
        }

        /// <summary>
        /// Exposes the private UplinkStats setter only through the reduced interface.
        /// </summary>
        AudioStats IAudioQualityChannelReduced.UplinkStats
        {
            get { return UplinkStats; }
            set { UplinkStats = value; }
        }

        /// <summary>
        /// Releases the live monitor's sound buffer.
        /// </summary>
        public void Dispose()
        {
            if (_audioMonitor != null)
            {
                _audioMonitor.Dispose();
                // Clearing the field turns later LoadAudioMonitor and IsLiveMonitoringEnabled
                // calls into no-ops on the monitor.
                _audioMonitor = null;
            }
        }

        private uint logicalChannelIndex;
        public uint LogicalChannelIndex
        {
            get { return logicalChannelIndex; }
            set { SetProperty(ref logicalChannelIndex, value, "LogicalChannelIndex"); }
        }
        /// <summary>
        /// The ActiveItem setter pushes every new value to this subject, including null when Stop
        /// clears the item.
        /// </summary>
        private System.Reactive.Subjects.Subject<ITaskWorkItem> activeItemChanged;
        public System.Reactive.Subjects.Subject<ITaskWorkItem> ActiveItemChanged
        {
            get { return activeItemChanged; ; }
            set { SetProperty(ref activeItemChanged, value, "ActiveItemChanged"); }
        }
        public ITaskWorkItem ActiveItem
        {
            get { return _activeItem; }
            set
            {
                // Handlers are detached from the old item before it is replaced, so a finished
                // item no longer relays its start or finish events through this channel.
                if (null != _activeItem)
                {
                    _activeItem.WorkItemStarted -= OnActiveItemStarted;
                    _activeItem.WorkItemFinished -= OnActiveItemFinished;
                }

                _activeItem = value;
                // Subscribers see the new item before its started and finished events are hooked
                // up.
                ActiveItemChanged.OnNext(_activeItem);

                if (null != _activeItem)
                {
                    _activeItem.WorkItemStarted += OnActiveItemStarted;
                    _activeItem.WorkItemFinished += OnActiveItemFinished;
                }
            }
        }
        private ChannelMetaData metaData;
        public ChannelMetaData MetaData
        {
            get { return metaData; }
            set { SetProperty(ref metaData, value, "MetaData"); }
        }
        /// <summary>
        /// Created unsignaled in the constructor.
        /// </summary>
        private ManualResetEvent readyWaitEvent;
        public ManualResetEvent ReadyWaitEvent
        {
            get { return readyWaitEvent; }
            private set { SetProperty(ref readyWaitEvent, value, "ReadyWaitEvent"); }
        }
        /// <summary>
        /// When true, Stop stops waiting for the last cycle's score.
        /// </summary>
        public bool StoppedExternally { get; set; }
        private Guid sessionGuid;
        public Guid SessionGuid
        {
            get { return sessionGuid; }
            private set { SetProperty(ref sessionGuid, value, "SessionGuid"); }
        }
        private TaskDescriptor taskDescriptor;
        public TaskDescriptor TaskDescriptor
        {
            get { return taskDescriptor; }
            set { SetProperty(ref taskDescriptor, value, "TaskDescriptor"); }
        }
        private Guid taskDescriptorGuid;
        public Guid TaskDescriptorGuid
        {
            get { return taskDescriptorGuid; }
            set { SetProperty(ref taskDescriptorGuid, value, "TaskDescriptorGuid"); }
        }
        /// <summary>
        /// InitScoreProvider sets this to Uplink for the two peer-channel devices; otherwise it
        /// keeps its earlier value. AddScore stamps every forwarded score with it.
        /// </summary>
        private AudioTransferDirection transferDirectionNeeded;
        public AudioTransferDirection TransferDirectionNeeded
        {
            get { return transferDirectionNeeded; }
            private set { SetProperty(ref transferDirectionNeeded, value, "TransferDirectionNeeded"); }
        }
        private IList<IScoreConsumer> consumers;
        public IList<IScoreConsumer> Consumers
        {
            get { return consumers; }
            private set { SetProperty(ref consumers, value, "Consumers"); }
        }
        /// <summary>
        /// Cleared in Start and set by the three-argument OnRecordCycleCompleted when the final
        /// cycle reports; Stop waits on it.
        /// </summary>
        private bool hasLastCycleScore = false;
       
        public AudioQualityChannel(AudioQualityChannelDescriptor channelDescriptor)
        {
            // Must exist before anything assigns ActiveItem, because that setter calls OnNext on
            // it.
            ActiveItemChanged = new System.Reactive.Subjects.Subject<ITaskWorkItem>();
            ChannelDescriptor = channelDescriptor;
            TaskDescriptor = ChannelDescriptor.TaskDescriptor;
            // The as-cast leaves the field null for other descriptor types.
            _aqTaskDescriptor = (TaskDescriptor as AQTaskDescriptor);

            AudioChannel = ChannelDescriptor.AudioChannel;
            _gpsProvider = ChannelDescriptor.GPSProvider;
            // Captured once, so a later UpdateGpsProvider does not change whether replacement
            // requests are allowed.
            _hadGpsOnStartup = _gpsProvider != null;

            LogicalChannelIndex = ChannelDescriptor.LogicalChannelIndex;
            Status = "Idle";

            ReadyWaitEvent = new ManualResetEvent(false);
            DownlinkStats = new AudioStats();
            UplinkStats = new AudioStats();
          
            // Init Consumers
            InitScoreConsumers();

            // Stats objects are created before subscribing, so the handler always has a target.
            DownlinkStats.StatsChanged += DownlinkStats_StatsChanged;

            CreateMetaData();

            // The monitor needs the WPF main window handle for DirectSound, so creation runs on
            // the dispatcher thread when the constructor is called from another thread. This
            // requires Application.Current to be set.
            if(!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(CreateAudioMonitor);
            }
            else
            {
                try
                {
                    CreateAudioMonitor();
                }
                catch(Exception)
                {
                    throw;
                }
            }
        }

        private void CreateAudioMonitor()
        {
            try
            {
                // DirectSound needs a window handle to set the cooperative level of the device.
                var wih = new WindowInteropHelper(Application.Current.MainWindow);
                var device = new DirectSound.Device();
                device.SetCooperativeLevel(wih.Handle, DirectSound.CooperativeLevel.Priority);

                var format = new DirectSound.WaveFormat();
                format.FormatTag = DirectSound.WaveFormatTag.Pcm;
                // 8000 Hz is kept for any sample rate not listed below.
                int sampleRate = 8000;
                switch(AudioChannel.SampleRate)
                {
                    case AudioSampleRate.Rate16kHz:
                        sampleRate = 16000;
                        break;
                    case AudioSampleRate.Rate32kHz:
                        sampleRate = 32000;
                        break;
                    case AudioSampleRate.Rate48kHz:
                        sampleRate = 48000;
                        break;
                }
                format.SamplesPerSecond = sampleRate;
                format.BitsPerSample = 16;
                format.Channels = 1;
                format.BlockAlign = 2;
                // The format is mono 16-bit, so each sample is 2 bytes. For example, at 16000 Hz
                // this gives 32000 bytes per second.
                format.AverageBytesPerSecond = format.SamplesPerSecond * format.BlockAlign;

                DirectSound.BufferDescription desc = new DirectSound.BufferDescription(format);
			    desc.ControlVolume  = true;
			    // Twenty bytes per unit of sample rate is 10 seconds of 16-bit mono audio; for
			    // example, 8000 Hz gives 160000 bytes.
			    desc.BufferBytes    = sampleRate * 20;
			    desc.Flags         |= DirectSound.BufferDescriptionFlags.ControlVolume | DirectSound.BufferDescriptionFlags.GlobalFocus;

                DirectSound.SecondaryBuffer secondaryBuffer = new DirectSound.SecondaryBuffer(desc, device);
                secondaryBuffer.Volume = -10000;

                _audioMonitor = new MonitorChannel(this, new DirectSound.SecondaryBuffer(desc, device));

                // The setter already calls Monitor(false); the explicit call follows, so the new
                // monitor starts silent either way.
                IsLiveMonitoringEnabled = false;
                _audioMonitor.Monitor(false);
            }
            catch (Exception e)
            {
                // On failure the monitor is disposed and left null. The channel still works, but
                // live monitoring does nothing.
                LogTo.Error("Failed to create audio monitor:", e);
                try
                {
                    if (_audioMonitor != null)
                    {
                        _audioMonitor.Dispose();
                        _audioMonitor = null;
                    }
                }
                catch (Exception e2)
                {
                    LogTo.Error("Failed to Dispose audio monitor:", e2);
                }
            }
        }

        void DownlinkStats_StatsChanged(object sender, EventArgs e)
        {
            // Needs at least one stored result and at least one valid one, so an empty channel or
            // a channel with only invalid results never warns.
            if(DownlinkStats != null && DownlinkStats.AllResults != null && DownlinkStats.AllResults.Count > 0)
                if (DownlinkStats.GetValidResults().Count() > 0)
                {
                    // Checked on every stats change, so the warning repeats with each new score
                    // while the average stays below AlertThreshold.
                    if (DownlinkStats.AverageMOS < ChannelDescriptor.RuntimeConfigurationSettings.AlertThreshold)
                    {
                        // The channel number in the text is 1-based: index 0 is reported as
                        // channel 1.
                        string errorMsg = String.Format("Average MOS below warning threshold on channel {0}!", LogicalChannelIndex + 1);
                        OnChannelMessage(errorMsg);
                        if (Warning != null)
                            Warning(this, new TaskMessageEventArgs(errorMsg));
                    }
                }
        }

        public virtual void Start(string baseLogFilePath,Guid sessionGuid,Guid campaignGuid)
        {
            Status = "Waiting";
            hasLastCycleScore = false;
            // Stops any running audio before statistics and the audio channel are re-initialised
            // for the new session.
            AudioChannel.Stop();

            DownlinkStats.Initialize();
            UplinkStats.Initialize();
            // Listeners receive the logical index so they can clear the matching charts.
            ResetStatistics?.Invoke(this, new GenericEventArgs<uint>(LogicalChannelIndex));

            SessionGuid = sessionGuid;
            CampaignGuid = campaignGuid;

            AudioChannel.Initialize();
            _consecutiveNullMOSScores = 0;
            _consecutiveSilenceCount = 0;

            // Runs before the logs are set up; for peer-channel devices it sets the needed
            // direction and subscribes to the provider channel.
            InitScoreProvider();
            // Must come before InitAFS and InitChannelLogger, because both read LogFilePath.
            CreateLogFilePath(baseLogFilePath);
            // Must come before InitChannelLogger, which records the AFS log file path in the
            // logger metadata.
            InitAFS();
            InitChannelLogger();

            var mobileDescriptor = TaskDescriptor as MobileAQTaskDescriptor;
            if (null != mobileDescriptor)
            {
                var aqD = (TaskDescriptor as MobileAQTaskDescriptor);

                // Uplink scores are collected only for these two devices and only when
                // CollectUplinkScores is set. TaskManager must be assigned at this point.
                if (aqD.SelectedExternalDevice == ExternalDevice.Nomad_Channel_A || aqD.SelectedExternalDevice == ExternalDevice.Premium_VoIP)
                {
                    if (aqD.CollectUplinkScores)
                    {
                        _uplinkScoreTracker = new UplinkScoreTracker(MetaData, TaskManager.RuntimeSettings.AudioServerAlias);
                        _uplinkScoreTracker.SummaryMessages += OnUplinkScores;
                    }
                }
            }


            //Dial only if Audio is OverAnalog
            if (AudioChannel.HardwareAudioInterface == AudioInterface.Analog)
            {
                if (AudioChannel is IBluetoothChannel && TaskDescriptor is MobileAQTaskDescriptor)
                {
                    if (ChannelDescriptor.RuntimeConfigurationSettings.AutoDialOnStart)
                    {
                        IBluetoothChannel bluetoothChannel = (AudioChannel as IBluetoothChannel);
                        if (bluetoothChannel.BluetoothModule != null)
                        {
                            // Subscribing before Dial ensures that the READY state reported for
                            // the call is seen.
                            bluetoothChannel.BluetoothModule.CCDeviceStateChanged += BluetoothModule_CCDeviceStateChanged;
                            bluetoothChannel.BluetoothModule.Dial(MetaData.NumberToDial);
                        }
                    }
                }
            }
            // Uses the backing field of TaskDescriptor, so this is the same descriptor checked
            // above.
            if (taskDescriptor is MobileAQTaskDescriptor)
                _taskDescriptor = taskDescriptor as MobileAQTaskDescriptor;
            
            OnChannelMessage("Started");
        }

        private void BluetoothModule_CCDeviceStateChanged(object sender, GenericEventArgs<CallControlDeviceState> e)
        {
            CallControlDeviceState state = e.ArgValue;

            // Only the READY state matters. For the Bluetooth channel type checked here, with
            // audio over analog, it drops the Bluetooth audio path so that audio runs over the
            // analog interface.
            if(state == CallControlDeviceState.READY)
            {
                var bChannel = AudioChannel as Miroria.Components.Hardware.Source.BluetoothChannelNomad;
                if (bChannel != null && _taskDescriptor != null && _taskDescriptor.IsAudioOverAnalog)
                {
                    // Blocks the thread that raised the state change for one second before
                    // disconnecting.
                    System.Threading.Thread.Sleep(1000);
                    bChannel.DisconnectAudio(bChannel.ChannelIndex);
                    bChannel.SetAudioStream(bChannel.ChannelIndex, false);
                }
            }
        }

        public virtual void Stop()
        {
            IsLiveMonitoringEnabled = false;
            // Stopping the item first lets its last cycle report before the wait below.
            if (ActiveItem != null)
            {
                ActiveItem.Stop();
                ActiveItem = null;
            }
            //wait till score to be logged by publisher thread
            while (!hasLastCycleScore && !StoppedExternally)
            {
                Status = "Finishing Scoring";
            }

            // Logger must exist, so Stop expects an earlier Start.
            Logger.Close();

            if (_afsLogger != null)
            {
                AFSLogger.Save(_afsLogger);
                // The AFS files are written next to the channel log, with a trailing backslash on
                // the folder path.
                _afsLogger.WriteDirectory(Path.GetDirectoryName(Logger.FilePath)+"\\");
            }

            // Hangup phone only if Audio is OverAnalog
            if (AudioChannel.HardwareAudioInterface == AudioInterface.Analog)
            {
                if (AudioChannel is IBluetoothChannel)
                {
                    IBluetoothChannel bluetoothChannel = (AudioChannel as IBluetoothChannel);
                    if (bluetoothChannel.BluetoothModule != null)
                    {
                        bluetoothChannel.BluetoothModule.Hangup();
                    }
                }
            }

            AudioChannel.Stop();
            Status = "Stopped";
            OnChannelMessage("Stopped");

            // IMS clients are released last, after hang-up and after the audio channel has
            // stopped.
            CleanupIms();
        }

        public void Pause()
        {
            // Always throws, because pausing is not supported by this channel.
            throw new NotSupportedException();
        }

        public void OnRecordCycleCompleted(MOSSummaryResultBaseMessage message, bool logMessage, bool addToStats)
        {
            // Uses the original message for consumers and the event log, while statistics and
            // events receive the rebuilt copy made by ProcessScore.
            ProcessScore(message, logMessage, addToStats);

            OnChannelMessage(String.Format("Finished recording for cycle {0}", ((MOSResultBaseMessage)message).CycleNumber));
            // Every registered consumer channel gets the score; each one re-tags it with its own
            // needed direction in AddScore.
            foreach (IScoreConsumer consumer in Consumers)
                consumer.AddScore(message);

            UpdateEventLogger(message);
            
        }

        public void OnRecordCycleCompleted(MOSSummaryResultBaseMessage summaryMessage, MOSDetailResultBaseMessage detailMessage)
        {
            OnRecordCycleCompleted(summaryMessage, true, true);

            LogTo.Debug("Inside OnRecordCycleCompleted");

            if (detailMessage != null)
            {
                // Detail messages get a fresh header so that their GPS position and time match the
                // moment of logging.
                detailMessage.Header = GetMessageHeader();
                Logger.LogMessage(detailMessage);
            }

            // The channel index comes from the detail message header, or from this channel when
            // there is no detail message; it decides whether IMS playback is stopped.
            short chIdx = detailMessage != null ? Convert.ToInt16(detailMessage.Header.ChannelIndex) : Convert.ToInt16(LogicalChannelIndex);

            //Stop the RXSPOOF Playback
            if (ImsClient != null)
            {
                // Even indexes 0, 2 and 4 stop IMS playback after a record cycle;
                // OnSourceCycleCompleted stops recording on the odd indexes.
                if (chIdx == 0 || chIdx == 2 || chIdx == 4)
                {
                    LogTo.DebugFormat("Stop IMS Sourcing on Channel: {0}", chIdx);
                    ImsClient.StopMediaPlayback();
                }
            }

            if (summaryMessage.Classification == AudioClassification.Silence)
            {
                _consecutiveSilenceCount++;
                // For example, Silence, Silence, Normal leaves the count at 0, while three
                // Silences in a row trigger a transfer and reset the count. The next transfer then
                // needs three more.
                if (_consecutiveSilenceCount >= 3)
                {
                    _consecutiveSilenceCount = 0;
                    if ((AudioChannel is IBluetoothChannel))
                    {
                        IBluetoothChannel bluetoothChannel = (AudioChannel as IBluetoothChannel);
                        // BluetoothModule is dereferenced without a null check here, unlike in
                        // Start and Stop.
                        if (bluetoothChannel.BluetoothModule.IsAutoRedialEnabled)
                        {
                            bluetoothChannel.BluetoothModule.TransferCall();
                        }
                    }
                }
            }
            else
            {
                _consecutiveSilenceCount = 0;
            }
        }

        public void OnRecordCycleCompleted(MOSSummaryResultBaseMessage summaryMessage, MOSDetailResultBaseMessage detailMessage, Int32 currentcycle)
        {
            OnRecordCycleCompleted(summaryMessage, true, true);

            LogTo.Debug("Inside OnRecordCycleCompleted");

            // With CycleCount 10, cycles 1 to 9 are logged normally and cycle 10 or later goes to
            // LogMessageLastCycle and releases Stop. A CycleCount of zero or a null mobile
            // descriptor never sets the flag.
            if(_taskDescriptor != null && _taskDescriptor.CycleCount > 0 && currentcycle >= _taskDescriptor.CycleCount)
            {
                if (detailMessage != null)
                {
                    detailMessage.Header = GetMessageHeader();
                    Logger.LogMessageLastCycle(detailMessage);
                }
                hasLastCycleScore = true;
            }
            else
            {
                if (detailMessage != null)
                {
                    detailMessage.Header = GetMessageHeader();
                    Logger.LogMessage(detailMessage);
                }
            }
            
            // Channel selection and the silence handling below match the two-argument overload.
            short chIdx = detailMessage != null ? Convert.ToInt16(detailMessage.Header.ChannelIndex) : Convert.ToInt16(LogicalChannelIndex);

            //Stop the RXSPOOF Playback
            if (ImsClient != null)
            {
                if (chIdx == 0 || chIdx == 2 || chIdx == 4)
                {
                    LogTo.DebugFormat("Stop IMS Sourcing on Channel: {0}", chIdx);
                    ImsClient.StopMediaPlayback();
                }
            }
            if (summaryMessage.Classification == AudioClassification.Silence)
            {
                _consecutiveSilenceCount++;
                if (_consecutiveSilenceCount >= 3)
                {
                    _consecutiveSilenceCount = 0;
                    if ((AudioChannel is IBluetoothChannel))
                    {
                        IBluetoothChannel bluetoothChannel = (AudioChannel as IBluetoothChannel);
                        if (bluetoothChannel.BluetoothModule.IsAutoRedialEnabled)
                        {
                            bluetoothChannel.BluetoothModule.TransferCall();
                        }
                    }
                }
            }
            else
            {
                _consecutiveSilenceCount = 0;
            }
        }

        public void OnRecordEchoCycleCompleted(MOSSummaryResultBaseMessage message)
        {
            // Echo cycles are added to statistics and forwarded to consumers, but not written to
            // the channel log.
            OnRecordCycleCompleted(message, false, true);
        }

        public void OnSourceCycleCompleted(object data)
        {
            MOSSummaryResultBaseMessage message = data as MOSSummaryResultBaseMessage;

            // Anything other than a summary message is ignored.
            if (message == null)
                return;

            short chIdx = Convert.ToInt16(LogicalChannelIndex);

            if (ImsClient != null)
            {
                // Odd indexes 1, 3 and 5 stop IMS recording after a source cycle, the counterpart
                // of the even-index playback stop on record cycles.
                if (chIdx == 1 || chIdx == 3 || chIdx == 5)
                {
                    LogTo.DebugFormat("Stop IMS Recording on Channel: {0}", chIdx);
                    ImsClient.StopMediaRecording();
                }
            }

            OnChannelMessage(String.Format("Finished sourcing for cycle {0}", message.CycleNumber));
            bool downloadFile = false;
            bool useMessageScore = false;

            if (_aqTaskDescriptor is MobileAQTaskDescriptor)
            {
                downloadFile = (_aqTaskDescriptor as MobileAQTaskDescriptor).CollectUplinkFiles;
                useMessageScore = (_aqTaskDescriptor as MobileAQTaskDescriptor).CollectUplinkScores;
            }

            // May switch live monitoring over to the peer device channel.
            CheckAudioMonitor();

            // If we need to download uplink scores then we MUST have P862 probe attached, and don't score on client using scoring extensions
            bool useLocalScoringExtension = downloadFile && !useMessageScore;

            // For this device, every score except a 0.0 placeholder is added to the statistics.
            if(_aqTaskDescriptor.SelectedExternalDevice.Equals(ExternalDevice.Premium_VoIP) )
            {
                useLocalScoringExtension = !IsPlaceholder(message);
            }

            // For this device, the score is always added to the statistics.
            if (_aqTaskDescriptor.SelectedExternalDevice.Equals(ExternalDevice.PESQ_IP_Channel) )
            {
                useLocalScoringExtension = true;
            }

            ProcessScore(message, true, useLocalScoringExtension);

            // Runs on a pool thread so the download does not hold up the cycle callback.
            if (useMessageScore)
                ThreadPools.QueueUserWorkItem(AddMessageToScoreCollector, message);
        }

        private bool IsPlaceholder(MOSResultBaseMessage message)
        {
            // A score of exactly 0.0f counts as a placeholder.
            return message.Score.Equals(0.0f);
        }

        internal void OnRecordingDone(string fileName)
        {
            LoadAudioMonitor(fileName);
        }

        private void LoadAudioMonitor(string fileName)
        {
            // A missing name, a missing file or a file with no wave data leaves the monitor
            // unchanged. Read errors are logged and not rethrown.
            if (String.IsNullOrEmpty(fileName))
                return;

            if (!File.Exists(fileName))
                return;

            try
            {
                WaveData.WaveData waveData = new WaveData.WaveData(fileName);

                if (waveData.Data == null)
                    return;

                LoadAudioMonitor(waveData.Data);
            }
            catch (Exception e)
            {
                LogTo.Error(String.Format("Failed to load audio monitor for file {0}", fileName), e);
            }
        }

        private void UpdateEventLogger(MOSSummaryResultBaseMessage message)
        {
            if (TaskManager == null)
                return;

            if (TaskManager.EventLog == null)
                return;

            EventLog logger = TaskManager.EventLog;
            // A cycle entry is added for every score, whether or not event detection is on.
            logger.AddCycle(message.CycleNumber, message.TimeStampUTC);

            string scoreStr = String.Empty;
            // Normal scores are written with three decimals, for example 3.14159 becomes "3.142".
            // Classifications not listed here give an empty string.
            switch (message.Classification)
            {
                case AudioClassification.Normal:
                    scoreStr = message.Score.ToString("F3");
                    break;
                case AudioClassification.Shifted:
                    scoreStr = "SHIFTED";
                    break;
                case AudioClassification.Silence:
                    scoreStr = "SILENCE";
                    break;
            }


            UserEventMessage scoreEvent = new UserEventMessage(GetMessageHeader(), scoreStr, message.CycleNumber, message.TimeStampUTC);
            logger.AddEvent(LogicalChannelIndex, scoreEvent, false);

            RuntimeSettings settings = ChannelDescriptor.RuntimeConfigurationSettings;

            if (!settings.IsEventDetectionEnabled)
                return;

            // Any non-Normal classification counts toward the event threshold, and a Normal score
            // resets it.
            if (message.Classification != AudioClassification.Normal)
                _consecutiveNullMOSScores++;
            else
                _consecutiveNullMOSScores = 0;

            // With a threshold of 3, the sequence Silence, Shifted, Silence raises the event on
            // the third cycle. A threshold of zero makes every cycle, Normal ones included, raise
            // it.
            if (_consecutiveNullMOSScores < settings.NullMOSEventThreshold)
                return;

            UserEventMessage eventMessage = new UserEventMessage(GetMessageHeader(),
                settings.NullMOSEventText ?? "EVENT_DETECTED", message.CycleNumber, message.TimeStampUTC);
            // Unlike the score entry above, this event is added with the flag set to true.
            logger.AddEvent(LogicalChannelIndex, eventMessage, true);

            string eventMessageString = eventMessage.GetString(false);
            OnChannelMessage(eventMessageString);

            // Resets the count, so the next event needs another full run of non-Normal scores.
            _consecutiveNullMOSScores = 0;
        }

        private void CheckAudioMonitor()
        {
            if (!IsLiveMonitoringEnabled)
                return;

            // For the two peer-channel devices, monitoring moves to the device channel. Its
            // MonitorAudio(true) turns off every other channel, including this one.
            if (_aqTaskDescriptor.SelectedExternalDevice == ExternalDevice.NetAlyzr_A_Channel ||
                _aqTaskDescriptor.SelectedExternalDevice == ExternalDevice.NetAlyzr_B_Channel)
            {
                IAudioQualityChannel deviceChannel = TaskManager.GetChannelByIndex(_aqTaskDescriptor.ExternalDeviceChannelIndex);

                if (deviceChannel == null)
                    return;

                deviceChannel.MonitorAudio(true);
            }
        }

        private void InitChannelLogger()
        {
            // Uses LogFilePath, so CreateLogFilePath must have run first.
            Logger = new TaskChannelLogger(LogFilePath, this);

            if (TaskDescriptor is MobileAQTaskDescriptor)
            {
                var descriptor = TaskDescriptor as MobileAQTaskDescriptor;
                if (descriptor.IsAFSEnabled)
                {
                    if (_afsLogger != null)
                    {
                        // Added before Open so the AFS log path is part of the metadata that Open
                        // writes.
                        Logger.ExtendedMetaData.Add("AFSLogFilePath", _afsLogger.LogFile);
                    }
                }
            }
            Logger.Open();
        }

        private void CreateMetaData()
        {
            MetaData = ChannelDescriptor.MetaData;
        }

        private void CreateLogFilePath(string baseLogFilePath)
        {
            // Our log path is: <baseLogFilePath>\<logFile without extension>\Channel <index + 1>\<logFile without extension>_<index>.txt

            StringBuilder builder = new StringBuilder();
            builder.Append(Path.GetDirectoryName(baseLogFilePath));
            builder.AppendFormat(@"\{0}\Channel {1}", Path.GetFileNameWithoutExtension(baseLogFilePath), LogicalChannelIndex + 1);
            builder.AppendFormat(@"\{0}_{1}.txt", Path.GetFileNameWithoutExtension(baseLogFilePath), LogicalChannelIndex);
            string dir = Path.GetDirectoryName(builder.ToString());

            // The channel folder is created on demand so that the loggers can open their files.
            if(!Directory.Exists(dir))
                Directory.CreateDirectory(dir);

            LogFilePath = builder.ToString();
        }

        private void AddMessageToScoreCollector(object data)
        {
            // Returns without doing anything when Start created no tracker for this device and
            // settings.
            if (_uplinkScoreTracker == null)
                return;

            _uplinkScoreTracker.AddMessageToGet((MOSSummaryResultBaseMessage)data, true);
            // Downloaded scores come back through the tracker's SummaryMessages event into
            // OnUplinkScores.
            _uplinkScoreTracker.DownloadScoresAsync();
        }

        

        private void InitAFS()
        {
            // The AFS logger is created only when AFS is enabled. Its good and great MOS limits
            // come from the lower and upper runtime thresholds.
            if (_aqTaskDescriptor.IsAFSEnabled)
            {
                AFSConfig afsConfig = new AFSConfig();
                afsConfig.Count = _aqTaskDescriptor.AFSCount;
                afsConfig.Enabled = _aqTaskDescriptor.IsAFSEnabled;
                afsConfig.GoodMOS = ChannelDescriptor.RuntimeConfigurationSettings.LowerThreshold;
                afsConfig.GreatMOS = ChannelDescriptor.RuntimeConfigurationSettings.UpperThreshold;

                _afsLogger = new AFSLogger(LogFilePath, afsConfig, LogicalChannelIndex, _aqTaskDescriptor.AudioServerUserName, _aqTaskDescriptor.AudioServerPassword);
            }
        }

        protected MessageHeader GetMessageHeader()
        {
            bool isGPSValid = false;
            double latitude = 0;
            double longitude = 0;

            if (_gpsProvider != null)
            {
                // This one device type is judged by its own validity check. Every other provider
                // counts as valid only with a 2D or 3D style fix.
                if (_gpsProvider.DeviceType == "Miroria Tempo")
                {
                    isGPSValid = _gpsProvider.IsGPSValid();
                    if (isGPSValid)
                    {
                        latitude = _gpsProvider.Latitude;
                        longitude = _gpsProvider.Longitude;
                    }
                }
                else if (_gpsProvider.Fix == GPSFix.HighQuality || _gpsProvider.Fix == GPSFix.ThreeDDiff || _gpsProvider.Fix == GPSFix.ThreeD || _gpsProvider.Fix == GPSFix.TwoD || _gpsProvider.Fix == GPSFix.TwoDDiff)
                {
                    isGPSValid = true;
                    latitude = _gpsProvider.Latitude;
                    longitude = _gpsProvider.Longitude;
                }
                else if (RequestNewGps != null && _hadGpsOnStartup)
                {
                    LogTo.WarnFormat("Channel {0} requesting new GPS provider", LogicalChannelIndex);

                    RequestNewGps(this, null);
                }
            }
            else if (RequestNewGps != null && _hadGpsOnStartup)
            {
                LogTo.WarnFormat("Channel {0} requesting new GPS provider", LogicalChannelIndex);

                RequestNewGps(this, null);
            }

            // The timestamp comes from the shared clock in SharedCompnentInfo, not from the
            // message being logged.
            return new MessageHeader(LogicalChannelIndex, SharedCompnentInfo.Instance.NomadDateTimeUtc, isGPSValid, latitude, longitude);
        }

        private void OnUplinkScores(object sender, GenericEventArgs<List<P862SummaryResultMessage>> scores)
        {
            // A null list is ignored. Each score is added to the uplink or downlink statistics but
            // not written to the channel log.
            if (scores.ArgValue == null)
                return;

            OnChannelMessage(String.Format("Received {0} uplink scores on channel {1}", scores.ArgValue.Count, LogicalChannelIndex));

            foreach (P862SummaryResultMessage message in scores.ArgValue)
            {
                LogTo.InfoFormat("Processing uplink score on channel {4}: {0},{1},{2},{3}",
                                message.CycleNumber,
                                message.TimeStampUTC,
                                message.Score,message.InsGain, LogicalChannelIndex);

                ProcessScore(message, false, true);
            }
        }

        /// <summary>
        /// Handles a mixed sequence: only P862 and P863 summaries are processed, and any other
        /// message type is skipped.
        /// </summary>
        private void OnUplinkScores(object sender, GenericEventArgs<IEnumerable<MOSSummaryResultBaseMessage>> e)
        {
            if (e.ArgValue == null)
                return;

            // Count() enumerates the sequence once before the loop enumerates it again.
            OnChannelMessage(String.Format("Received {0} uplink scores on channel {1}", e.ArgValue.Count(), LogicalChannelIndex));

            foreach (MOSSummaryResultBaseMessage message in e.ArgValue)
            {
                if (message is P862SummaryResultMessage)
                {
                    LogTo.InfoFormat("Processing P862 uplink score on channel {4}: {0},{1},{2},{3}",
                                    message.CycleNumber,
                                    message.TimeStampUTC,
                                    message.Score, (message as P862SummaryResultMessage).InsGain, LogicalChannelIndex);

                    ProcessScore(message, false, true);                    
                }
                else if (message is P863SummaryResultMessage)
                {
                    LogTo.InfoFormat("Processing P863 uplink score on channel {4}: {0},{1},{2},{3}",
                                    message.CycleNumber,
                                    message.TimeStampUTC,
                                    message.Score, (message as P863SummaryResultMessage).Attenuation, LogicalChannelIndex);

                    ProcessScore(message, false, true);                    
                }
 
            }
        }

        public List<IMessage> GetMessageList()
        {
            // Returns a copy of the logged messages, or an empty list before Start has created a
            // logger.
            List<IMessage> messages = new List<IMessage>();

            if (Logger != null)
                messages = new List<IMessage>(Logger.Messages);

            return messages;
        }

        private void OnActiveItemStarted(object sender, EventArgs e)
        {
            if (ActiveItemStarted != null)
                ActiveItemStarted(this, EventArgs.Empty);
        }

        private void OnActiveItemFinished(object sender, EventArgs e)
        {
            if (ActiveItemFinished != null)
                ActiveItemFinished(this, EventArgs.Empty);

            // Playback stops after a record cycle and recording stops after a source cycle, judged
            // by the current ActiveItem.
            if(ImsClient != null)
            {
                if (this.ActiveItem is RecordAudioCycle)
                {
                    ImsClient.StopMediaPlayback();
                }
                if(this.ActiveItem is SourceAudioCycle)
                {
                    ImsClient.StopMediaRecording();
                }
            }
        }

        internal void OnError(string message)
        {
            if (Error != null)
                Error(this, new TaskMessageEventArgs(message));
        }

        private void ProcessScore(MOSSummaryResultBaseMessage message, bool logMessage, bool addToStats)
        {
            lock (_processLock)
            {
                EventHandler<GenericEventArgs<MOSSummaryResultBaseMessage>> dlgt = null;
                AudioStats stats = null;
                MOSSummaryResultBaseMessage newMessage = null;

                // Only P862 and P863 summaries are rebuilt. The copy carries a fresh header with
                // the current GPS position and time, plus the original score fields.
                if (message is P862SummaryResultMessage)
                {
                    newMessage = new P862SummaryResultMessage(GetMessageHeader(), ((MOSResultBaseMessage)message).CycleNumber,
                                                                ((MOSResultBaseMessage)message).TimeStampUTC,
                                                                ((MOSResultBaseMessage)message).TransferDirection,
                                                                ((MOSResultBaseMessage)message).Score,
                                                                (message as P862SummaryResultMessage).InsGain,
                                                                ((MOSResultBaseMessage)message).HardwareAudioLevel,
                                                                ((MOSResultBaseMessage)message).FileName,
                                                                ((MOSResultBaseMessage)message).Classification,
                                                                0.0);
                }
                else if (message is P863SummaryResultMessage)
                {
                    newMessage = new P863SummaryResultMessage(GetMessageHeader(), ((MOSResultBaseMessage)message).CycleNumber,
                                                                ((MOSResultBaseMessage)message).TimeStampUTC,
                                                                ((MOSResultBaseMessage)message).TransferDirection,
                                                                ((MOSResultBaseMessage)message).Score,
                                                                (message as P863SummaryResultMessage).Attenuation,
                                                                ((MOSResultBaseMessage)message).HardwareAudioLevel,
                                                                ((MOSResultBaseMessage)message).FileName,
                                                                ((MOSResultBaseMessage)message).Classification,
                                                                0.0);
                }

                if (newMessage != null)
                {
                    newMessage.WidebandRatio = message.WidebandRatio;
                }

                // The message must be a P862 or P863 summary, because the switch reads from the
                // rebuilt copy.
                switch (newMessage.TransferDirection)
                {
                    case AudioTransferDirection.Downlink:
                        stats = DownlinkStats;
                        dlgt = OnDownlinkScore;

                        // Only downlink scores are passed to the AFS logger.
                        if (_afsLogger != null)
                            _afsLogger.AddScore(newMessage);
                        break;

                    case AudioTransferDirection.Uplink:
                        stats = UplinkStats;
                        dlgt = OnUplinkScore;
                        break;
                }                

                // Writing requires Logger, so scores can only be processed after Start.
                if (logMessage)
                    Logger.LogMessage(newMessage);

                if (stats != null && addToStats)
                    stats.AddScore(newMessage);

                // Handlers run while the processing lock is held.
                if (dlgt != null)
                    dlgt(this, new GenericEventArgs<MOSSummaryResultBaseMessage>(newMessage));
            }
        }

        private void OnChannelMessage(string message)
        {
            if (MessageFromChannel != null)
                MessageFromChannel(this, new GenericEventArgs<string>(message));
        }

        public bool SetupImsClient()
        {
            // Create the IMS Client
            String clientName = String.Format("NomadChannel{0}", 0);
            var descriptor = TaskDescriptor as MobileAQTaskDescriptor;
            // The first channel to set up an IMS client stores the descriptor's path in
            // SharedCompnentInfo, and later setups reuse it.
            if (String.IsNullOrEmpty(SharedCompnentInfo.Instance.BoghePath))
            {
                SharedCompnentInfo.Instance.BoghePath = descriptor.BoghePath;
            }
            // This client belongs to this channel alone and is not registered as the shared
            // client.
            ImsClient = new ImsClient(SharedCompnentInfo.Instance.BoghePath);
            var connInfo = descriptor.ConnectionInfo;
            ImsClient.ClientName = clientName;
            ImsClient.SIP = connInfo.Host;
            ImsClient.UserName = "Miroria";
            ImsClient.Password = connInfo.Password;
            bool imsReady = ImsClient.SetUpImsClient();
            // The shared SIP host is updated even when setup fails.
            SharedCompnentInfo.Instance.ImsSettings.SIP = connInfo.Host;
            return imsReady;
        }

        public void UpdateImsClientInstance()
        {
            // Adopts the shared client, or sets null when the shared slot holds no ImsClient.
            ImsClient = SharedCompnentInfo.Instance.ImsClient as ImsClient;
        }

        public bool SetupSingleImsClient(string instanceName)
        {
            // Create the IMS Client
            var descriptor = TaskDescriptor as MobileAQTaskDescriptor;
            if(String.IsNullOrEmpty(SharedCompnentInfo.Instance.BoghePath))
            {
                SharedCompnentInfo.Instance.BoghePath = descriptor.BoghePath;
            }
            ImsClient localClient = new ImsClient(SharedCompnentInfo.Instance.BoghePath);
            var connInfo = descriptor.ConnectionInfo;
            localClient.ClientName = instanceName;
            localClient.SIP = connInfo.Host;
            localClient.UserName = "Miroria";
            localClient.Password = connInfo.Password;
            bool imsReady = localClient.SetUpImsClient();
            SharedCompnentInfo.Instance.ImsSettings.SIP = connInfo.Host;
            // Only a successful setup becomes both this channel's client and the shared client. A
            // failed one leaves the earlier client in place.
            if (imsReady)
                SharedCompnentInfo.Instance.ImsClient = ImsClient = localClient;

            return imsReady;
        }

        public bool SetupImsClient1()
        {
            // Always returns true without creating a client.
            return true;
        }

        public void CleanupIms()
        {
            ImsClient sharedClient = SharedCompnentInfo.Instance.ImsClient as ImsClient;
            if (ImsClient != null)
            {
                // The channel's own client is destroyed only when it is neither the current shared
                // client nor one already released by another channel.
                if (!ReferenceEquals(ImsClient, sharedClient) && !ReferenceEquals(ImsClient, _releasedSharedClient))
                {
                    ImsClient.DestroyImsClient();
                    ImsClient.Dispose();
                }
                ImsClient = null;
            }
            // Cleanup the Shared objects

            if (SharedCompnentInfo.Instance.ImsClient != null)
            {
                // The first channel to reach this point destroys the shared client for every
                // channel. The static field lets channels still holding it skip a second destroy.
                ImsClient Client = sharedClient;
                if (Client != null)
                {
                    Client.DestroyImsClient();
                    Client.Dispose();
                    _releasedSharedClient = Client;
                    Client = null;
                }
                // The shared slot is cleared even when it held something other than an ImsClient.
                SharedCompnentInfo.Instance.ImsClient = null;
            }
        }

        public void MonitorAudio(bool enable)
        {
            if(enable)
            {
                // Turn off any other channels that might be monitoring
                foreach (var channel in TaskManager.Channels)
                {
                    // Channels are compared by logical index, so any other channel that was
                    // monitoring stops before this one starts.
                    if (channel.LogicalChannelIndex != LogicalChannelIndex)
                        channel.IsLiveMonitoringEnabled = false;
                }
            }

            IsLiveMonitoringEnabled = enable;
        }

        internal void LoadAudioMonitor(short[] data)
        {
            if (_audioMonitor == null)
                return;

            // Playback is stopped before the buffer is reloaded, so the new recording replays from
            // its beginning.
            _audioMonitor.Stop();
            _audioMonitor.LoadBuffer(data);
            _audioMonitor.Play();
        }

        public void AddScore(MOSSummaryResultBaseMessage score)
        {
            MOSSummaryResultBaseMessage newMessage = null;

            if (score is P862SummaryResultMessage)
            {
                // Keeps the provider's header but replaces the direction with
                // TransferDirectionNeeded. For example, a downlink score from the provider counts
                // as uplink here when Uplink is needed.
                newMessage = new P862SummaryResultMessage(score.Header, ((MOSResultBaseMessage)score).CycleNumber,
                                                            ((MOSResultBaseMessage)score).TimeStampUTC,
                                                            this.TransferDirectionNeeded,
                                                            ((MOSResultBaseMessage)score).Score,
                                                            (score as P862SummaryResultMessage).InsGain,
                                                            ((MOSResultBaseMessage)score).HardwareAudioLevel,
                                                            ((MOSResultBaseMessage)score).FileName,
                                                            ((MOSResultBaseMessage)score).Classification,
                                                            0.0);
            }
            else if (score is P863SummaryResultMessage)
            {
                newMessage = new P863SummaryResultMessage(score.Header, ((MOSResultBaseMessage)score).CycleNumber,
                                                            ((MOSResultBaseMessage)score).TimeStampUTC,
                                                            this.TransferDirectionNeeded,
                                                            ((MOSResultBaseMessage)score).Score,
                                                            (score as P863SummaryResultMessage).Attenuation,
                                                            ((MOSResultBaseMessage)score).HardwareAudioLevel,
                                                            ((MOSResultBaseMessage)score).FileName,
                                                            ((MOSResultBaseMessage)score).Classification,
                                                            0.0);
            }

            if (newMessage != null)
            {
                newMessage.WidebandRatio = score.WidebandRatio;
            }

            // Called with logging off, so forwarded scores reach the statistics and events but not
            // this channel's log file.
            this.ProcessScore(newMessage, false, true);
        }

        public void AddScores(IEnumerable<MOSSummaryResultBaseMessage> scores)
        {   
            foreach (var score in scores)
            {
                AddScore(score);
            }
        }

        private void InitScoreProvider()
        {
            // Only the two peer-channel devices set a direction; for any other device the value
            // from earlier is kept.
            switch (_aqTaskDescriptor.SelectedExternalDevice)
            {
                case ExternalDevice.NetAlyzr_A_Channel:
                    TransferDirectionNeeded = AudioTransferDirection.Uplink;
                    break;

                case ExternalDevice.NetAlyzr_B_Channel:
                    TransferDirectionNeeded = AudioTransferDirection.Uplink;
                    break;
            }

            SubscribeToScoreProvider();
        }

        private void SubscribeToScoreProvider()
        {
            switch (_aqTaskDescriptor.SelectedExternalDevice)
            {
                case ExternalDevice.NetAlyzr_A_Channel:
                    // The peer channel is found by ExternalDeviceChannelIndex and must implement
                    // IScoreProvider, because the as-cast is dereferenced.
                    IAudioQualityChannel channelA = TaskManager.GetChannelByIndex(_aqTaskDescriptor.ExternalDeviceChannelIndex);

                    if(channelA != null)
                        (channelA as IScoreProvider).AddConsumer(this);
                    break;

                case ExternalDevice.NetAlyzr_B_Channel:
                    IAudioQualityChannel channelB = TaskManager.GetChannelByIndex(_aqTaskDescriptor.ExternalDeviceChannelIndex);

                    if (channelB != null)
                        (channelB as IScoreProvider).AddConsumer(this);
                    break;
            }
        }

        public void AddConsumer(IScoreConsumer consumer)
        {
            // Duplicates are ignored, so subscribing again on each Start registers a consumer only
            // once.
            if (!Consumers.Contains(consumer))
                Consumers.Add(consumer);
        }

        public void RemoveConsumer(IScoreConsumer consumer)
        {
            // Removing a consumer that is not registered does nothing.
            if (Consumers.Contains(consumer))
                Consumers.Remove(consumer);
        }

        public void ClearConsumers()
        {
            Consumers.Clear();
        }

        private void InitScoreConsumers()
        {
            Consumers = new List<IScoreConsumer>();
        }

        public virtual ITaskChannelViewModel GetViewModel()
        {
            // A new view model is created on each call.
            return new AudioQualityChannelViewModel(this);
        }

        public void UpdateGpsProvider(IGPSProvider newProvider)
        {
            // _hadGpsOnStartup is not changed, so replacement requests keep their earlier
            // permission. A null provider makes headers invalid and triggers a request for each
            // header.
            _gpsProvider = newProvider;
        }
    }
}
