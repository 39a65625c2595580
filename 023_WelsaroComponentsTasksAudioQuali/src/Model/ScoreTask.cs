/*
 * Holds the inputs of one scoring job, fixed at construction. ScoringManager turns them into a
 * ScoreConfig, copies WidebandRatio onto the summary result, and hands the summary and detail to
 * CompleteCallback or to the channel's OnRecordCycleCompleted.
 */
using System;
using Welsaro.Components.Messages;

namespace Welsaro.Components.Tasks.AudioQuality.Model
{
    /// <summary>
    /// One recording queued on the ScoringManager: the degraded file, its reference, cycle, direction
    /// and scoring model. The result goes to CompleteCallback when one is set, else to the channel.
    /// </summary>
    public class ScoreTask
    {
        public ScoreTask(DateTime timeStampUTC, string degradedFilePath, uint cycleNumber, IAudioQualityChannel channel,
                         string referenceFilePath, ScoreModel scoringModel, AudioTransferDirection transferDirection,
                         double widebandRatio, bool usePolqaOldVersion, string polqaVersion)
        {
            TimeStampUTC = timeStampUTC;
            DegradedFilePath = degradedFilePath;
            CycleNumber = cycleNumber;
            Channel = channel;
            ReferenceFilePath = referenceFilePath;
            ScoringModel = scoringModel;
            TransferDirection = transferDirection;
            WidebandRatio = widebandRatio;
            UsePolqaOldVersion = usePolqaOldVersion;
            PolqaVersion = polqaVersion;
        }

        /// <summary>
        /// This longer form adds the echo and sample-rate-conversion flags; through the shorter
        /// constructor both stay false.
        /// </summary>
        public ScoreTask(DateTime timeStampUTC, string degradedFilePath, uint cycleNumber, IAudioQualityChannel channel,
                         string referenceFilePath, bool isEchoRecording, ScoreModel scoringModel, AudioTransferDirection transferDirection,
                         double widebandRatio, bool usePolqaOldVersion, string polqaVersion, bool sampleRateConversionOff)
            : this(timeStampUTC, degradedFilePath, cycleNumber, channel, referenceFilePath, scoringModel, transferDirection,
                   widebandRatio, usePolqaOldVersion, polqaVersion)
        {
            IsEchoRecording = isEchoRecording;
            SampleRateConversionOff = sampleRateConversionOff;
        }

        public DateTime TimeStampUTC { get; private set; }

        public string DegradedFilePath { get; private set; }

        /// <summary>
        /// Handed to the channel cast to int when no callback is set.
        /// </summary>
        public uint CycleNumber { get; private set; }

        /// <summary>
        /// ScoringManager reads this channel's task descriptor for the scoring band and its audio
        /// input level. A null channel makes scoring fail, and the failure is only logged.
        /// </summary>
        public IAudioQualityChannel Channel { get; set; }

        public string ReferenceFilePath { get; private set; }

        public ScoreModel ScoringModel { get; private set; }

        public AudioTransferDirection TransferDirection { get; private set; }

        public double WidebandRatio { get; private set; }

        /// <summary>Set where the older POLQA binary is present for the task type and device (see the cycles).</summary>
        public bool UsePolqaOldVersion { get; private set; }

        /// <summary>
        /// Passed straight into the ScoreConfig.
        /// </summary>
        public bool SampleRateConversionOff { get; private set; }

        /// <summary>
        /// When null, ScoringManager scores with "V2.4".
        /// </summary>
        public string PolqaVersion { get; private set; }

        public bool IsEchoRecording { get; private set; }

        /// <summary>
        /// Takes precedence over the channel, and it runs on the scoring thread.
        /// </summary>
        public Action<MOSSummaryResultBaseMessage, MOSDetailResultBaseMessage> CompleteCallback { get; set; }
    }
}
