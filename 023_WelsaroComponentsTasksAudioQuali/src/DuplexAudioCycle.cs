/*
 * Runs one cycle in which a channel plays a source file and records at the same time, then hands
 * the recording to scoring. Start, under a lock, points the audio channel at the source file,
 * builds a per-cycle recording path and starts recording before playback. Stop halts both. Unless
 * the stop came from outside, it also notifies the channel, queues a score task against the
 * reference file and posts a summary message on the thread pool. The recording and sourcing flags
 * on a concrete AudioQualityChannel are set in Start and cleared in Stop.
 */
using Welsaro.Components.Messages;
using Welsaro.Components.Tasks.AudioQuality.Model;

namespace Welsaro.Components.Tasks.AudioQuality
{
    public class DuplexAudioCycle : AudioCycleBase
    {
        private readonly object _startLock = new object();
        /// <summary>
        /// Adds an "_echo" suffix to the recording file name and is also passed on to the score
        /// task.
        /// </summary>
        private bool _isEchoRecording;
        private string _recordFilePath;
        private object _scoringLock;
        private AQTaskDescriptor _taskDescriptor;

        public DuplexAudioCycle(object scoringLock, IAudioQualityChannel audioChannel, System.DateTime timeStampUTC,
            uint cycleNumber, string sourceFilePath, string referenceFilePath, uint cycleTimeSeconds,
            bool isEchoRecording)
            : base(audioChannel, timeStampUTC, cycleNumber, cycleTimeSeconds)
        {
            _scoringLock = scoringLock;
            _isEchoRecording = isEchoRecording;
            SourceFilePath = sourceFilePath;
            ReferenceFilePath = referenceFilePath;
            // Null when the channel's descriptor is not an AQTaskDescriptor; Stop reads
            // ScoringModel and PolqaVersion from it.
            _taskDescriptor = audioChannel.TaskDescriptor as AQTaskDescriptor;
        }

        public override void Start()
        {
            lock (_startLock)
            {
                AudioQualityChannel.Status = "Sourcing/Recording";
                AudioQualityChannel.AudioChannel.SourceFilePath = SourceFilePath;

                string cycleSuffix = string.Empty;
                if (_isEchoRecording)
                {
                    cycleSuffix = "_echo";
                }

                // The file sits in the directory of the channel log file. For example, logical
                // channel 2, cycle 5 with echo recording gives "Channel_2_cycle_5_echo.wav" in
                // that directory.
                AudioQualityChannel.AudioChannel.RecordFilePath = string.Format("{0}\\Channel_{1}_cycle_{2}{3}.wav",
                    System.IO.Path.GetDirectoryName(AudioQualityChannel.LogFilePath),
                    AudioQualityChannel.LogicalChannelIndex,
                    CycleNumber, cycleSuffix);
                _recordFilePath = AudioQualityChannel.AudioChannel.RecordFilePath;
                AudioQualityChannel.AudioChannel.Record(true);
                AudioQualityChannel.AudioChannel.PlaySourceFile(true);

                // Only the concrete AudioQualityChannel exposes these flags; other implementations
                // are left untouched.
                if (AudioQualityChannel is AudioQualityChannel)
                {
                    (AudioQualityChannel as AudioQualityChannel).IsRecording = true;
                    (AudioQualityChannel as AudioQualityChannel).IsSourcing = true;
                }

                // The base Start runs last, after recording and playback are under way.
                base.Start();
            }
        }

        public override void Stop(bool stoppedExternally)
        {
            AudioQualityChannel.AudioChannel.Record(false);
            // The wideband ratio is read after recording stops and before playback stops, and it
            // is carried into the score task.
            double widebandRatio = AudioQualityChannel.AudioChannel.GetWidebandRatio();
            AudioQualityChannel.AudioChannel.PlaySourceFile(false);

            LogMessage("Sourcing/Recording stopped on channel " + AudioQualityChannel.LogicalChannelIndex);

            // An external stop only halts the audio and clears the flags; it produces no score
            // task or summary message.
            if (!stoppedExternally)
            {
                bool usePolqaOldVersion = false;

                if (AudioQualityChannel is AudioQualityChannel)
                {
                    var aqChannel = AudioQualityChannel as AudioQualityChannel;
                    aqChannel.OnRecordingDone(_recordFilePath);

                    var descriptor = aqChannel.ChannelDescriptor.TaskDescriptor as AQTaskDescriptor;
                    if (descriptor != null)
                    {
                        // The older POLQA version is chosen only when its file is present and the
                        // task is either full duplex on the Eu device or base mode on the Us
                        // device.
                        if (descriptor.TaskType == Welsaro.Components.TaskFramework.Tasks.TaskType.AQ_FULL_DUPLEX &&
                            descriptor.SelectedExternalDevice == Welsaro.Components.TaskFramework.ExternalDevice.Eu &&
                            Miroria.Components.Shared.SharedCompnentInfo.Instance.DoesPolqaOldVersionFileExist)
                        {
                            usePolqaOldVersion = true;
                        }
                        else if (descriptor.TaskType == Welsaro.Components.TaskFramework.Tasks.TaskType.AQ_BASE &&
                                 descriptor.SelectedExternalDevice == Welsaro.Components.TaskFramework.ExternalDevice.Us &&
                                 Miroria.Components.Shared.SharedCompnentInfo.Instance.DoesPolqaOldVersionFileExist)
                        {
                            usePolqaOldVersion = true;
                        }
                    }
                }

                // The recording is scored as downlink, while the summary message below is labelled
                // uplink.
                var scoreTask = new Welsaro.Components.Tasks.AudioQuality.Model.ScoreTask(TimeStampUTC,
                    _recordFilePath,
                    CycleNumber, AudioQualityChannel, ReferenceFilePath, _isEchoRecording, _taskDescriptor.ScoringModel,
                    Messages.AudioTransferDirection.Downlink, widebandRatio, usePolqaOldVersion, _taskDescriptor.PolqaVersion, false);
                AudioQualityChannel.TaskManager.ScoreManager.AddTask(scoreTask);

                // Starts from the channel OutputLevel cast to uint; the block below can replace
                // it.
                uint outputLevelBits = (uint)AudioQualityChannel.AudioChannel.OutputLevel;
                // Check if channel is wireless headset, if so uses the sample size from the headset instead
                if (AudioQualityChannel.AudioChannel is Welsaro.Components.TaskFramework.Devices.IBluetoothChannel &&
                    AudioQualityChannel.AudioChannel.HardwareAudioInterface ==
                    Welsaro.Components.TaskFramework.Devices.AudioInterface.Bluetooth)
                {
                    outputLevelBits =
                        (uint)(AudioQualityChannel.AudioChannel as Welsaro.Components.TaskFramework.Devices.IBluetoothChannel)
                        .OutputSampleSizeBits;
                }

                // The summary carries zeros in its score fields and a Normal classification; only
                // the cycle, timestamp and bit count vary.
                var message = new P862SummaryResultMessage(GetMessageHeader(), CycleNumber, TimeStampUTC,
                    AudioTransferDirection.Uplink, 0, 0, outputLevelBits, string.Empty,
                    AudioClassification.Normal, 0);

                // The handler is queued rather than called, so Stop returns without waiting for
                // the channel's completion handler.
                ThreadPools.QueueUserWorkItem(AudioQualityChannel.OnSourceCycleCompleted, message);
            }

            if (AudioQualityChannel is AudioQualityChannel)
            {
                (AudioQualityChannel as AudioQualityChannel).IsRecording = false;
                (AudioQualityChannel as AudioQualityChannel).IsSourcing = false;
            }

            // The flags are cleared on both paths before the base Stop runs.
            base.Stop(stoppedExternally);
        }

        private MessageHeader GetMessageHeader()
        {
            // The header uses the channel's logical index and the current shared clock time, with
            // the remaining fields fixed at false and zero.
            return new MessageHeader(
                AudioQualityChannel.LogicalChannelIndex,
                Miroria.Components.Shared.SharedCompnentInfo.Instance.NomadDateTimeUtc,
                false, 0, 0,
                0);
        }
    }
}
