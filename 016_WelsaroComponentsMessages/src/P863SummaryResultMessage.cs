/*
 * Carries a POLQA summary for one audio cycle in the shared MOS summary base. Both constructors
 * fix the message type to P863_SUMMARY_RESULT, and the attenuation is kept in the base's
 * SignalLevel.
 */
using System;

namespace Welsaro.Components.Messages
{
    /// <summary>
    /// POLQA summary of one audio cycle; the attenuation is its signal level.
    /// </summary>
    public class P863SummaryResultMessage : MOSSummaryResultBaseMessage
    {
        public P863SummaryResultMessage(MessageHeader header, uint cycle, DateTime timestamp, AudioTransferDirection direction,
            float score, float attenuation, uint hardwareLevel, string fileName, AudioClassification classification, double widebandRatio)
            : base(header, MessageTypes.P863_SUMMARY_RESULT, cycle, timestamp, direction, score, attenuation, hardwareLevel,
                   fileName, classification, widebandRatio)
        { }

        public P863SummaryResultMessage(MessageHeader header, string unparsedMessage)
            : base(header, MessageTypes.P863_SUMMARY_RESULT, unparsedMessage)
        { }

        /// <summary>
        /// Alias of SignalLevel, so writing Attenuation and writing SignalLevel change the same
        /// value.
        /// </summary>
        public float Attenuation
        {
            get { return SignalLevel; }
            set { SignalLevel = value; }
        }

        public override string SignalLevelLabel => "Attenuation";

        public override IMessage Clone()
        {
            // Rebuilds the message through the field constructor with a cloned header and the
            // current values, passing Attenuation into the signal-level slot.
            return new P863SummaryResultMessage(Header.Clone(), CycleNumber, TimeStampUTC, TransferDirection, Score, Attenuation,
                HardwareAudioLevel, FileName, Classification, WidebandRatio);
        }
    }
}
