using System;

namespace Welsaro.Components.Messages
{
    /// <summary>
    /// PESQ summary of one audio cycle; the insertion gain is its signal level.
    /// </summary>
    public class P862SummaryResultMessage : MOSSummaryResultBaseMessage
    {
        public P862SummaryResultMessage(MessageHeader header, uint cycle, DateTime timestamp, AudioTransferDirection direction,
            float score, float insGain, uint hardwareLevel, string fileName, AudioClassification classification, double widebandRatio)
            : base(header, MessageTypes.P862_SUMMARY_RESULT, cycle, timestamp, direction, score, insGain, hardwareLevel,
                   fileName, classification, widebandRatio)
        { }

        public P862SummaryResultMessage(MessageHeader header, string unparsedMessage)
            : base(header, MessageTypes.P862_SUMMARY_RESULT, unparsedMessage)
        { }

        public float InsGain
        {
            get { return SignalLevel; }
            set { SignalLevel = value; }
        }

        public override string SignalLevelLabel => "Ins Gain";

        public override IMessage Clone()
        {
            return new P862SummaryResultMessage(Header.Clone(), CycleNumber, TimeStampUTC, TransferDirection, Score, InsGain,
                HardwareAudioLevel, FileName, Classification, WidebandRatio);
        }
    }
}
