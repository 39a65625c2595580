namespace Welsaro.Nomad.AutoLevelAssist.Model
{
    /// <summary>
    /// Finds the output level with the best uplink score, trying the levels around the channel's
    /// saved output level. Uplink files that the audio server did not get are handled by the
    /// channel (MissedUplink), so every score here counts.
    /// </summary>
    public class UplinkAutoLevelAlgorithm : AutoLevelAlgorithmBase
    {
        private const int STEP_COUNT = 5;
        private const int STEP_LEVEL = 3;
        private const uint SAMPLE_SIZE = 3;

        public UplinkAutoLevelAlgorithm(AutoLevelAssistChannel channel)
            : base(channel)
        {
            IsInPreSeek = false;
            CreateSteps();
            CurrentStepIndex = 0;
            CurrentStep = Steps[0];
            StartLevel = CurrentStep.AudioLevel;
        }

        public override void AddScore(AutoLevelAssistScore score)
        {
            bool done = false;
            lock (_lockObj)
            {
                if (IsDone)
                {
                    return;
                }

                Scores.Add(score);
                done = AddToCurrentStep(score, Channel.UpdateOutputLevel);
            }

            if (done)
            {
                Stop();
            }
        }

        /// <summary>
        /// Levels from below to above the saved output level, none below 0.
        /// </summary>
        protected override void CreateSteps()
        {
            Steps.Clear();
            int first = Channel.SavedOutputLevel - (STEP_COUNT / 2) * STEP_LEVEL;
            if (first < 0)
            {
                first = 0;
            }

            for (int index = 0; index < STEP_COUNT; index++)
            {
                Steps.Add(new AutoLevelAssistStep((uint)(first + index * STEP_LEVEL), SAMPLE_SIZE));
            }
        }
    }
}
