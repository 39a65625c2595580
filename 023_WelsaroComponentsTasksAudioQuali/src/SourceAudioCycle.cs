/*
 * Runs one uplink "sourcing" cycle for one audio quality channel and then reports that cycle's
 * result. Start hands off to a thread-pool worker that either dials a landline or plays the source
 * file, and marks the channel as sourcing. Stop halts playback and, unless the stop came from
 * outside, calls OnCycleComplete. OnCycleComplete either reports a zero-score placeholder message
 * right away or queues a worker that gets the uplink recording scored. For IMS clients that worker
 * builds a path to a recording; for other devices it downloads the recording through the audio
 * server manager with retries. Every route ends at the channel's OnSourceCycleCompleted.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Welsaro.Components.MOS;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.TaskFramework.Tasks;
using Welsaro.Components.TaskFramework.Tasks.Interfaces;
using Miroria.Components.Hardware;
using Miroria.Components.Shared;
using TaskType = Welsaro.Components.TaskFramework.Tasks.TaskType;
using Welsaro.Components.AudioServer;
using System.IO;
using Welsaro.Components.Tasks.AudioQuality.Model;
using Miroria.Windows.Extensions;
using System.Reactive.Disposables;

namespace Welsaro.Components.Tasks.AudioQuality
{
    /// <summary>
    /// This class is responsible for the "Sourcing" state of the audio.
    /// It is instantiated once per cycle per channel.
    /// </summary>
    public class SourceAudioCycle : AudioCycleBase
    {
        /// <summary>
        /// Used only by DownloadUplinkFile, which raises ArgumentNullException when this is null,
        /// so a cycle built without a manager cannot download.
        /// </summary>
        private readonly AudioServerManager _audioServerMgr;
        /// <summary>
        /// When true, OnCycleComplete takes the download-and-score route whatever the external
        /// device is.
        /// </summary>
        private readonly bool _collectUplinkFiles;
        /// <summary>
        /// May be null; StartThread then always plays the source file instead of dialing.
        /// </summary>
        private readonly LandlineChannelInfo _landlineChannel;
        private object _startLock = new object();
        /// <summary>
        /// Stored from the constructor and not used again in this class.
        /// </summary>
        private object _scoringLock;

        public SourceAudioCycle(object scoringLock, bool collectUplinkFiles, IAudioQualityChannel audioChannel, DateTime timeStampUTC, uint cycleNumber, AudioServerManager audioServerMgr, LandlineChannelInfo landlineChannel, uint cycleLengthSeconds)
            : base(audioChannel, timeStampUTC, cycleNumber, cycleLengthSeconds)
        {
            _scoringLock = scoringLock;
            _collectUplinkFiles = collectUplinkFiles;
            _audioServerMgr = audioServerMgr;
            _landlineChannel = landlineChannel;

            // Source-only Bluetooth and outdoors tasks play the reference file itself, so both
            // paths point at the same file; other task types take a separate source file from the
            // descriptor.
            if (TaskDescriptor.TaskType == TaskType.AQSourceOnlyBluetooth || TaskDescriptor.TaskType == TaskType.AQSourceOnlyOutdoors)
            {
                ReferenceFilePath = TaskDescriptor.ReferenceFilePath;
                SourceFilePath = ReferenceFilePath;
            }
            else
            {
                ReferenceFilePath = TaskDescriptor.ReferenceFilePath;
                SourceFilePath = TaskDescriptor.SourceFilePath;
            }
            // Pushes the chosen path onto the hardware channel so that a later
            // PlaySourceFile(true) plays this cycle's file.
            this.AudioQualityChannel.AudioChannel.SourceFilePath = this.SourceFilePath;

            LogTo.Debug($"SourceAudioCycle SourceFilePath:{SourceFilePath}, LogicalChannelIndex:{this.AudioQualityChannel.LogicalChannelIndex}");
            LogTo.Debug($"SourceAudioCycle ReferenceFilePath:{ReferenceFilePath}, LogicalChannelIndex:{this.AudioQualityChannel.LogicalChannelIndex}");
        }

        #region Events

        public override void Start()
        {
            // Queues the work on the thread pool so that the caller, such as the executor's Source
            // loop over all channels, does not wait on dialing or playback for each channel.
            ThreadPools.QueueUserWorkItem(StartThread);
        }

        private void StartThread(object data)
        {
            try
            {
                this.AudioQualityChannel.Status = "Sourcing";

                //Landline channels must be dialed before playing
                if (_landlineChannel != null && _landlineChannel.NeedsDialed)
                {
                    // A landline that still needs dialing gets DTMF digits on this cycle instead
                    // of the source file, and the flag is then cleared. Only a later cycle on the
                    // same channel plays audio.
                    this.AudioQualityChannel.AudioChannel.PlayDTMF(this.AudioQualityChannel.MetaData.NumberToDial);
                    _landlineChannel.SetNeedsDialed(false);
                }
                else
                {
                    this.AudioQualityChannel.AudioChannel.PlaySourceFile(true);
                }

                string message = string.Empty;
                // Appends a visible marker to the log line when sourcing did not begin on a
                // 10-second boundary of the shared clock. For example, second 13 gives 13 % 10 =
                // 3, so the marker is added; second 20 gives 0, so it is not.
                if ((SharedCompnentInfo.Instance.NomadDateTimeUtc.Second % 10) != 0)
                {
                    message = " *****";
                }
                LogMessage("Sourcing started" + message);

                // IsSourcing exists only on the concrete AudioQualityChannel type, so other
                // IAudioQualityChannel implementations skip this step.
                if (this.AudioQualityChannel is AudioQualityChannel)
                {
                    (this.AudioQualityChannel as AudioQualityChannel).IsSourcing = true;
                }
                // The base start runs only after playback or dialing has begun. An exception
                // thrown earlier is logged here and base.Start is never reached.
                base.Start();
            }
            catch (Exception e)
            {
                LogTo.Error("Error in Sourcing", e);
            }
        }

        /// <summary>
        /// The order matters: stop playback, clear IsSourcing, report completion, then run the base
        /// stop. The executor calls this with false when it replaces the active cycle, so each
        /// replaced cycle reports its result.
        /// </summary>
        public override void Stop(bool stoppedExternally)
        {
            try
            {
                this.AudioQualityChannel.AudioChannel.PlaySourceFile(false);
                LogMessage("Sourcing stopped on channel " + this.AudioQualityChannel.LogicalChannelIndex);

                if (this.AudioQualityChannel is AudioQualityChannel)
                {
                    (this.AudioQualityChannel as AudioQualityChannel).IsSourcing = false;
                }

                // An external stop skips reporting, so no result message is produced for a cycle
                // cut short that way.
                if (!stoppedExternally)
                {
                    OnCycleComplete();
                }

                base.Stop(stoppedExternally);
            }
            catch (Exception e)
            {
                LogTo.Error("Error in Stopping", e);
            }
        }

        /// <summary>
        /// Does the same steps as Stop but takes the external-stop flag as a boxed bool, the shape
        /// a thread-pool callback needs.
        /// </summary>
        private void StopThread(object data)
        {
            try
            {
                var stoppedExternally = (bool)data;

                this.AudioQualityChannel.AudioChannel.PlaySourceFile(false);
                LogMessage("Sourcing stopped on channel " + this.AudioQualityChannel.LogicalChannelIndex);

                if (this.AudioQualityChannel is AudioQualityChannel)
                {
                    (this.AudioQualityChannel as AudioQualityChannel).IsSourcing = false;
                }

                if (!stoppedExternally)
                {
                    OnCycleComplete();
                }

                base.Stop(stoppedExternally);
            }
            catch (Exception e)
            {
                LogTo.Error("Error in StopThread", e);
            }
        }

        private void OnCycleComplete()
        {
            try
            {
                // The uplink recording is fetched and scored when uplink collection is on, or when
                // the device is ExternalDevice.Nomad or ExternalDevice.IMSClient. Otherwise only a
                // placeholder result is sent.
                if (_collectUplinkFiles || (TaskDescriptor.SelectedExternalDevice == ExternalDevice.Nomad) || TaskDescriptor.SelectedExternalDevice == ExternalDevice.IMSClient)
                {
                    ThreadPools.QueueUserWorkItem(SourceCycleCompletedThread);
                }
                else
                {
                    var outputLevel = (uint)this.AudioQualityChannel.AudioChannel.OutputLevel;
                    // On a Bluetooth channel with a digital hardware interface, the output sample
                    // size in bits is reported in place of the analog output level. The same swap
                    // appears in SourceCycleCompletedThread and DownloadAndScore.
                    if (this.AudioQualityChannel.AudioChannel is IBluetoothChannel &&
                       this.AudioQualityChannel.AudioChannel.HardwareAudioInterface == AudioInterface.Digital)
                    {
                        outputLevel = (uint)(this.AudioQualityChannel.AudioChannel as IBluetoothChannel).OutputSampleSizeBits;
                    }

                    var message = GetPlaceholderMessage(outputLevel);
                    // The placeholder is null when the scoring model is neither P862 nor P863, and
                    // that null is still passed to OnSourceCycleCompleted.
                    ThreadPools.QueueUserWorkItem(this.AudioQualityChannel.OnSourceCycleCompleted, message);
                }
            }
            catch (Exception e)
            {
                LogTo.Error("Error in OnCylceComplete", e);
            }
        }

        /// <summary>
        /// Picks the message type from the task's scoring model; models other than these two yield
        /// null.
        /// </summary>
        private MOSSummaryResultBaseMessage GetPlaceholderMessage(uint outputLevel)
        {
            switch (TaskDescriptor.ScoringModel)
            {
                case ScoreModel.P862:
                    return GetP862Message(outputLevel);
                case ScoreModel.P863:
                    return GetP863Message(outputLevel);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds an uplink summary with zeroed numeric fields, an empty string and Normal
        /// classification, keeping only the header, cycle number, timestamp and output level.
        /// </summary>
        private P863SummaryResultMessage GetP863Message(uint outputLevel)
        {
            return new P863SummaryResultMessage(GetMessageHeader(), CycleNumber, TimeStampUTC, AudioTransferDirection.Uplink,
                 0.0f, 0.0f, outputLevel, string.Empty, AudioClassification.Normal, 0.0);
        }

        /// <summary>
        /// Builds the same shape as GetP863Message, but as a P862 message type.
        /// </summary>
        private P862SummaryResultMessage GetP862Message(uint outputLevel)
        {
            return new P862SummaryResultMessage(GetMessageHeader(), CycleNumber, TimeStampUTC, AudioTransferDirection.Uplink,
                 0.0f, 0.0f, outputLevel, string.Empty, AudioClassification.Normal, 0.0);
        }

        /// <summary>
        /// Runs on the thread pool and sends this cycle's uplink result to the channel by one of
        /// two routes, with a placeholder as the fallback when a synchronous exception occurs.
        /// </summary>
        private void SourceCycleCompletedThread(object data)
        {
            MOSSummaryResultBaseMessage message = null;
            string fileName = string.Empty;
            var outputLevel = (uint)this.AudioQualityChannel.AudioChannel.OutputLevel;
            if (this.AudioQualityChannel.AudioChannel is IBluetoothChannel &&
              this.AudioQualityChannel.AudioChannel.HardwareAudioInterface == AudioInterface.Digital)
            {
                outputLevel = (uint)(this.AudioQualityChannel.AudioChannel as IBluetoothChannel).OutputSampleSizeBits;
            }

            try
            {
                if (TaskDescriptor.SelectedExternalDevice.Equals(ExternalDevice.IMSClient))
                {
                    var audioInterface = this.AudioQualityChannel.AudioChannel;
                    LogMessage("Locating IMS uplink file for timestamp: " + TimeStampUTC);
                    var directoryPath = SharedCompnentInfo.Instance.ImsSettings.RemoteRecordPath;
                    // The recording path is built from the IMS remote record folder, the channel
                    // index and the cycle number. For example, channel 2, cycle 7 gives
                    // "<RemoteRecordPath>\Channel_2_cycle_7_IMS.wav".
                    fileName = string.Format("{0}\\Channel_{1}_cycle_{2}_IMS.wav", directoryPath,
                                 this.AudioQualityChannel.LogicalChannelIndex,
                                 this.CycleNumber);

                    // The IMS route passes a wideband ratio of 0.0 and false for the 16 kHz flag.
                    // It sets no CompleteCallback, so any result from this task goes wherever the
                    // score manager routes it.
                    var scoreTask = new ScoreTask(TimeStampUTC, fileName,
                       CycleNumber, this.AudioQualityChannel,
                       TaskDescriptor.ReferenceFilePath,
                       TaskDescriptor.ScoringModel,
                       AudioTransferDirection.Uplink, 0.0, false, "V2.4");

                    this.AudioQualityChannel.TaskManager.ScoreManager.AddTask(scoreTask);
                }
                else
                {
                    LogMessage($"Downloading uplink file for timestamp: {TimeStampUTC}");
                    // Allows three download attempts. The subscription forwards the single message
                    // that DownloadAndScore emits, whether a real score or a placeholder.
                    DownloadAndScore(3).Subscribe(baseMessage =>
                    {
                        this.AudioQualityChannel.OnSourceCycleCompleted(baseMessage);
                    });
                }
            }
            catch (Exception e)
            {
                // Only exceptions thrown on this thread land here. Failures inside the observable
                // are turned into placeholders within DownloadAndScore instead.
                LogMessage(e.Message);
                message = GetPlaceholderMessage(outputLevel);
                this.AudioQualityChannel.OnSourceCycleCompleted(message);
            }
        }

        /// <summary>
        /// Returns a cold observable: nothing is downloaded until it is subscribed to. Each handled
        /// path ends with one OnNext followed by OnCompleted.
        /// </summary>
        private IObservable<MOSSummaryResultBaseMessage> DownloadAndScore(Int32 attempts = 1, IScheduler scheduler = null) {
           
            // TaskPoolScheduler.Default is the fallback; the same scheduler is used for the
            // download and for the retry delays.
            scheduler = scheduler ?? TaskPoolScheduler.Default;
           
            return Observable.Create<MOSSummaryResultBaseMessage>(observer => {
                // Computed at subscription time so that a placeholder sent on failure carries the
                // channel's current level.
                var outputLevel = (uint)this.AudioQualityChannel.AudioChannel.OutputLevel;
                if (this.AudioQualityChannel.AudioChannel is IBluetoothChannel &&
                    this.AudioQualityChannel.AudioChannel.HardwareAudioInterface == AudioInterface.Digital)
                {
                    outputLevel = (uint)(this.AudioQualityChannel.AudioChannel as IBluetoothChannel).OutputSampleSizeBits;
                }

                var disposable = new CancellationDisposable();

                DownloadUplinkFile(scheduler)
                .RetryWithBackoffStrategy(attempts, __ => TimeSpan.FromSeconds(2), e => !(e is ArgumentNullException), scheduler).Subscribe(info => {
                    var is16KB = false;
                    // The 16 kHz flag is set for two cases only: an outdoors source-only task
                    // using the Mouth device, or a Bluetooth source-only task using NomadSf1. A
                    // descriptor that is not an AQTaskDescriptor leaves it false.
                    var aQTaskDescriptor = (this.AudioQualityChannel.ChannelDescriptor.TaskDescriptor as AQTaskDescriptor);
                    if (aQTaskDescriptor != null)
                    {
                        if ((aQTaskDescriptor.TaskType == TaskType.AQSourceOnlyOutdoors
                            && aQTaskDescriptor.SelectedExternalDevice == ExternalDevice.Mouth))
                        {
                            is16KB = true;
                        }
                        else if ((aQTaskDescriptor.TaskType == TaskType.AQSourceOnlyBluetooth
                                  && aQTaskDescriptor.SelectedExternalDevice == ExternalDevice.NomadSf1))
                        {
                            is16KB = true;
                        }
                    }
                    var scoreTask = new ScoreTask(TimeStampUTC, info.FullName, CycleNumber, this.AudioQualityChannel, TaskDescriptor.ReferenceFilePath,
                                                  TaskDescriptor.ScoringModel, AudioTransferDirection.Uplink, this.AudioQualityChannel.AudioChannel.GetWidebandRatio(), is16KB, TaskDescriptor.PolqaVersion)
                    {
                        CompleteCallback = (message, baseMessage) =>
                        {
                            // The score manager calls this callback when scoring finishes, and
                            // that completes the observable with the scored message.
                            observer.OnNext(message);
                            observer.OnCompleted();
                        }
                    };

                    try
                    {
                        this.AudioQualityChannel.TaskManager.ScoreManager.AddTask(scoreTask);
                    }
                    catch (Exception e)
                    {
                        LogTo.Error(e.Message);
                        // If queuing the score task throws, a placeholder is emitted so the
                        // subscriber still gets exactly one message.
                        observer.OnNext(GetPlaceholderMessage(outputLevel));
                        observer.OnCompleted();
                    }
                },
                exception => {
                    LogTo.ErrorFormat("Download failed on channel {0} for timestamp {1}.", this.AudioQualityChannel.LogicalChannelIndex, TimeStampUTC);
                    // Reached once the download's error passes through the retry operator; the
                    // cycle is then reported with a placeholder.
                    observer.OnNext(GetPlaceholderMessage(outputLevel));
                    observer.OnCompleted();
                });
                return disposable;
            });
        }

        /// <summary>
        /// Emits the downloaded file's FileInfo, or an error. The work runs on the scheduler, not
        /// on the subscribing thread.
        /// </summary>
        private IObservable<FileInfo> DownloadUplinkFile(IScheduler scheduler = null)
        {
            scheduler = scheduler ?? TaskPoolScheduler.Default;

            return Observable.Create<FileInfo>(observer => {
                var disposable = new CancellationDisposable();
                scheduler.Schedule(() => {
                    if (_audioServerMgr == null)
                    {
                        observer.OnError(new ArgumentNullException("Audio server manager can not be null", new Exception()));
                        return;
                    }
                    // The download goes into the folder of the channel's log file, so that file
                    // must exist.
                    if (string.IsNullOrWhiteSpace(this.AudioQualityChannel.LogFilePath) || !File.Exists(this.AudioQualityChannel.LogFilePath))
                    {
                        observer.OnError(new ArgumentNullException("LogFile Path can not be null", new Exception()));
                        return;
                    }

                    var output = _audioServerMgr.DownloadUplinkFile(new DirectoryInfo(Path.GetDirectoryName(this.AudioQualityChannel.LogFilePath)),
                                                                                      this.AudioQualityChannel.MetaData.NumberToDial,
                                                                                      this.AudioQualityChannel.MetaData.NumberDialingFrom,
                                                                                      TimeStampUTC, this.AudioQualityChannel.LogicalChannelIndex, false);
                    if (!String.IsNullOrWhiteSpace(output))
                    {
                        var info = new System.IO.FileInfo(output);
                        observer.OnNext(info);
                        observer.OnCompleted();
                    }
                    else
                    {
                        // An empty or whitespace path from the manager counts as a failed
                        // download, and the retry predicate allows that error to be retried.
                        observer.OnError(new FileNotFoundException("Download failed", output));
                    }
                });
                return disposable;
            });
        }

        private MessageHeader GetMessageHeader()
        {
            // Stamps the header with the channel index and the shared clock's current UTC time,
            // not the cycle timestamp; the other fields are fixed values.
            return new MessageHeader(this.AudioQualityChannel.LogicalChannelIndex, SharedCompnentInfo.Instance.NomadDateTimeUtc, false, 0.0, 0.0, 0);
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// The logger name is the type name followed by a trailing space.
        /// </summary>
        private static readonly log4net.ILog LogTo = log4net.LogManager.GetLogger(string.Format("{0} ", typeof(SourceAudioCycle).Name));

        #endregion
    }

    /// <summary>
    /// Carries the details of a finished source cycle.
    /// </summary>
    public class SourceCycleCompleteEventArgs : EventArgs
    {
        public SourceCycleCompleteEventArgs(DateTime timeStampUTC, UInt32 cycle, UInt32 outputLevel, bool needsDownloaded, Result result)
        {
            TimeStampUTC = timeStampUTC;
            Cycle = cycle;
            OutputLevel = outputLevel;
            Result = result;
            NeedsDownloaded = needsDownloaded;
        }

        /// <summary>
        /// This overload leaves Result at its default value.
        /// </summary>
        public SourceCycleCompleteEventArgs(DateTime timeStampUTC, UInt32 cycle, UInt32 outputLevel, bool needsDownloaded)
        {
            TimeStampUTC = timeStampUTC;
            Cycle = cycle;
            OutputLevel = outputLevel;
            NeedsDownloaded = needsDownloaded;
        }

        public DateTime TimeStampUTC { get; private set; }
        public UInt32 Cycle { get; private set; }
        public UInt32 OutputLevel { get; private set; }
        public bool NeedsDownloaded { get; private set; }
        public Result Result { get; private set; }
    }
}
