namespace Welsaro.Nomad.AutoLevelAssist.Model
{
    /// <summary>
    /// Finds the input level with the best downlink score. A pre-seek raises the input level from 0
    /// until a file holds enough speech to score; from that level the steps climb, and an overload
    /// ends the climb at the level that caused it.
    /// </summary>
    public class DownlinkAutoLevelAlgorithm : AutoLevelAlgorithmBase
    {
        private const uint STEP_COUNT = 5;
        private const uint STEP_LEVEL = 3;
        private const uint SAMPLE_SIZE = 3;

        public DownlinkAutoLevelAlgorithm(AutoLevelAssistChannel channel)
            : base(channel)
        {
            IsInPreSeek = true;
            PreSeekLevel = 0;
            StartLevel = GetNextAudioLevel();
        }

        /// <summary>
        /// The input overloaded at the current level: no higher level is tried.
        /// </summary>
        public void SetOverdrive()
        {
            lock (_lockObj)
            {
                if (IsInPreSeek || IsDone)
                {
                    return;
                }

                int next = CurrentStepIndex + 1;
                if (next < Steps.Count)
                {
                    Steps.RemoveRange(next, Steps.Count - next);
                }
            }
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

                if (IsInPreSeek)
                {
                    if (score.Score > 0)
                    {
                        IsInPreSeek = false;
                        StartLevel = score.AudioLevel;
                        CreateSteps();
                        CurrentStepIndex = 0;
                        CurrentStep = Steps[0];
                        Channel.UpdateInputLevel(GetNextAudioLevel());
                    }
                    else if (++MissedFileCount >= MISSED_FILE_THRESHOLD)
                    {
                        done = true;
                    }
                    else
                    {
                        StartLevel = GetNextAudioLevel();
                        Channel.UpdateInputLevel(StartLevel);
                    }
                }
                else
                {
                    done = AddToCurrentStep(score, Channel.UpdateInputLevel);
                }
            }

            if (done)
            {
                Stop();
            }
        }

        protected override void CreateSteps()
        {
            Steps.Clear();
            for (uint index = 0; index < STEP_COUNT; index++)
            {
                Steps.Add(new AutoLevelAssistStep(StartLevel + index * STEP_LEVEL, SAMPLE_SIZE));
            }
        }
    }
}
