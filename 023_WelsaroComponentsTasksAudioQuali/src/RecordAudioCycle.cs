/*
 * Runs one audio recording cycle on a channel. Start begins recording to a per-cycle file, and
 * Stop ends it and, unless stopped externally, queues the file for scoring against the reference
 * audio. The constructor picks the reference and source paths from the task descriptor; Start
 * captures the record path for Stop to use.
 */
namespace Welsaro.Components.Tasks.AudioQuality
{
    using System;
    using System.Reactive.Linq;
    using Miroria.Components.Hardware;
    using Welsaro.Components.TaskFramework;
    using Welsaro.Components.TaskFramework.Tasks;
    using Model;
    using Miroria.Components.Shared;
    using Welsaro.Components.MOS;
    using log4net;
    using System.IO;
    using Welsaro.Components.Messages;

    public class RecordAudioCycle : AudioCycleBase
    {
        private static ILog LogTo = LogManager.GetLogger(string.Format("{0} ", typeof(RecordAudioCycle).Name));
        private string _recordFilePath;
        private object _scoringLock;

        /// <summary>
        /// Serialises Start calls on the same instance.
        /// </summary>
        private object _startLock = new object(); 

        public RecordAudioCycle(object scoringLock, IAudioQualityChannel audioChannel, DateTime timeStampUTC, uint cycleNumber, uint cycleLengthSeconds)
            : base(audioChannel, timeStampUTC, cycleNumber, cycleLengthSeconds)
        {
            _scoringLock = scoringLock;

            // For the two PTT-only task types the reference file also serves as the source file;
            // other types take the descriptor's separate source path.
            if (TaskDescriptor.TaskType == TaskType.Narrowband_Only_Ptt || TaskDescriptor.TaskType == TaskType.Wideband_Only_Ptt)
            {
                ReferenceFilePath = TaskDescriptor.ReferenceFilePath;
                SourceFilePath = ReferenceFilePath;
            }
            else
            {
                ReferenceFilePath = TaskDescriptor.ReferenceFilePath;
                SourceFilePath = TaskDescriptor.SourceFilePath;
            }

            // A reference named swb_ref_16kHz.wav is swapped for swb_ref.wav from the audio folder
            // for scoring, while SourceFilePath keeps its earlier value.
            if (System.IO.Path.GetFileName(TaskDescriptor.ReferenceFilePath) == "swb_ref_16kHz.wav")
            {
                ReferenceFilePath = FileHelpers.GetAudioFilePath("swb_ref.wav");
            }
        }

        public override void Start()
        {
            try
            {
                lock (_startLock)
                {
                    AudioQualityChannel.Status = "Recording";
                    // Example: LogicalChannelIndex 2 and cycle 7 record to Channel_2_cycle_7.wav
                    // in the log file's directory.
                    AudioQualityChannel.AudioChannel.RecordFilePath = string.Format("{0}\\Channel_{1}_cycle_{2}.wav", Path.GetDirectoryName(AudioQualityChannel.LogFilePath), AudioQualityChannel.LogicalChannelIndex, CycleNumber);

                    AudioQualityChannel.AudioChannel.Record(true);

                    string welsaroSync = "";
                    // A start that misses a ten-second boundary of the shared clock is flagged
                    // with " *****" in the log.
                    if (SharedCompnentInfo.Instance.NomadDateTimeUtc.Second % 10 != 0)
                    {
                        welsaroSync = " *****"; 
                    }
                    LogMessage("Recording started" + welsaroSync);
                    // Kept so Stop scores the file this cycle wrote, even if the channel's
                    // RecordFilePath is set again for a later cycle.
                    _recordFilePath = AudioQualityChannel.AudioChannel.RecordFilePath;

                    if (AudioQualityChannel is AudioQualityChannel)
                        (AudioQualityChannel as AudioQualityChannel).IsRecording = true;

                    base.Start();
                }
            }
            catch (Exception ex)
            {
                // An exception before base.Start skips that call; nothing is rethrown.
                LogTo.Error("Error in Recording", ex);
            }

        }

        public override void Stop(bool stoppedExternally)
        {
            try
            {
                AudioQualityChannel.AudioChannel.Record(false);

                // Read right after recording stops and passed into the score task.
                double widebandRatio = AudioQualityChannel.AudioChannel.GetWidebandRatio();
                LogMessage("Recording stopped on channel " + AudioQualityChannel.LogicalChannelIndex);

                // An external stop skips scoring entirely; clearing IsRecording and base.Stop run
                // either way.
                if (!stoppedExternally)
                {
                    // Stays false unless one of the two task type and device pairs below matches
                    // and SharedCompnentInfo reports the flagged file present.
                    var saveAudio = false;

                    if (AudioQualityChannel is AudioQualityChannel)
                    {
                        AudioQualityChannel audioChannel = (AudioQualityChannel as AudioQualityChannel);
                        audioChannel.OnRecordingDone(_recordFilePath);

                        var descriptor = audioChannel.ChannelDescriptor.TaskDescriptor as AQTaskDescriptor;
                        if (descriptor != null)
                        {
                            // to handle polqa 8.1/ polqa11 dont have any tolerences at start,end,pause for handling this, we added the old downloaded binary
                            if (descriptor.TaskType == TaskType.Wideband_Only_Ptt && descriptor.SelectedExternalDevice == ExternalDevice.OLS && SharedCompnentInfo.Instance.DoesPolqaOldVersionFileExist)
                            {
                                saveAudio = true;
                            }
                            else if (descriptor.TaskType == TaskType.Narrowband_Only_Ptt && descriptor.SelectedExternalDevice == ExternalDevice.QSPR && SharedCompnentInfo.Instance.DoesPolqaOldVersionFileExist)
                            {
                                saveAudio = true;
                            }
                        }
                    }

                    LogTo.Debug("Stop, Before ScoreTask:" + ReferenceFilePath + "LogicalChannelIndex:" + AudioQualityChannel.LogicalChannelIndex);

                    // Scoring is only queued here: the task carries the cycle's timestamp, number,
                    // recorded file, reference file and downlink direction to the channel's
                    // ScoreManager.
                    ScoreTask scoreTask = new ScoreTask(TimeStampUTC, _recordFilePath, CycleNumber, AudioQualityChannel, ReferenceFilePath, TaskDescriptor.ScoringModel, AudioTransferDirection.Downlink, widebandRatio, saveAudio, TaskDescriptor.PolqaVersion);
                    scoreTask.Channel = AudioQualityChannel;
                    AudioQualityChannel.TaskManager.ScoreManager.AddTask(scoreTask);
                }

                if (AudioQualityChannel is AudioQualityChannel)
                    (AudioQualityChannel as AudioQualityChannel).IsRecording = false;

                base.Stop(stoppedExternally);
            }
            catch (Exception ex)
            {
                LogTo.Error("Error in Stop", ex);
            }

        }

    }
}
