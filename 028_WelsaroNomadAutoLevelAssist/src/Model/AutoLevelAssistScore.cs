using Welsaro.Components.Messages;

namespace Welsaro.Nomad.AutoLevelAssist.Model
{
    /// <summary>
    /// One measured score and the audio level it was measured at.
    /// </summary>
    public class AutoLevelAssistScore
    {
        public AutoLevelAssistScore(P862SummaryResultMessage message, uint audioLevel)
            : this(AutoLevelAssistFlags.None, message, audioLevel)
        {
        }

        public AutoLevelAssistScore(AutoLevelAssistFlags flags, MOSSummaryResultBaseMessage message, uint audioLevel)
        {
            Flags = flags;
            Score = message.Score;
            // P.862 results carry the insertion gain as their signal level.
            InsGain = message.SignalLevel;
            AudioLevel = audioLevel;
        }

        public AutoLevelAssistFlags Flags { get; private set; }

        public float Score { get; private set; }

        public float InsGain { get; private set; }

        public uint AudioLevel { get; private set; }

        /// <summary>
        /// An overdriven score counts as 0, so a level that clips never wins.
        /// </summary>
        public float EffectiveScore
        {
            get { return (Flags & AutoLevelAssistFlags.Overdrive) != 0 ? 0.0f : Score; }
        }
    }
}
