/*
 * Holds one P862 summary result as its cycle number, score and InsGain, copied from the message
 * once at construction and read-only outside the class.
 */
using System;

using Welsaro.Components.Messages;

namespace Welsaro.Nomad.ReportGenerator
{
    public class AudioCycle
    {
        public AudioCycle(P862SummaryResultMessage message)
        {
            Cycle = message.CycleNumber;
            Score = message.Score;
            InsGain = message.InsGain;
        }

        public UInt32 Cycle { get; private set; }
        public Single Score { get; private set; }
        public Single InsGain { get; private set; }
    }

}
