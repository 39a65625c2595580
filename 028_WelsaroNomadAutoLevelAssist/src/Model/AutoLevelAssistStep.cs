using System.Collections.Generic;
using System.Linq;

namespace Welsaro.Nomad.AutoLevelAssist.Model
{
    /// <summary>
    /// One audio level to try and the scores collected at it.
    /// </summary>
    public class AutoLevelAssistStep
    {
        public AutoLevelAssistStep(uint audioLevel, uint sampleSize)
        {
            AudioLevel = audioLevel;
            SampleSize = sampleSize;
            Scores = new List<AutoLevelAssistScore>();
        }

        public uint AudioLevel { get; private set; }

        /// <summary>
        /// The number of scores to collect before moving to the next step.
        /// </summary>
        public uint SampleSize { get; private set; }

        public List<AutoLevelAssistScore> Scores { get; private set; }

        /// <summary>
        /// NaN while the step has no scores.
        /// </summary>
        public float AverageScore
        {
            get { return Scores.Sum(s => s.EffectiveScore) / Scores.Count; }
        }

        public bool IsComplete
        {
            get { return Scores.Count >= SampleSize; }
        }
    }
}
