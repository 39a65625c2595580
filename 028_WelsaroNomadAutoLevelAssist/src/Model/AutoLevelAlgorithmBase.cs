using Welsaro.Components.MVVM;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;

namespace Welsaro.Nomad.AutoLevelAssist.Model
{
    /// <summary>
    /// Base class for an auto-level algorithm.  Generates the different steps needed to iterate through on an
    /// individual channel to get the best score.
    /// </summary>
    public abstract class AutoLevelAlgorithmBase : ViewModelBase
    {
        #region Private Members

        /// <summary>
        /// Each pre-seek call raises the level by this amount: 0, 5, 10 and so on when starting
        /// from 0.
        /// </summary>
        private const uint PRESEEK_STEP_LEVEL = 5;

        // The number of files that do not have enough samples to test against before we automatically stop and
        // check w/ user for issues
        protected const uint MISSED_FILE_THRESHOLD = 7;
        private double _progressPercent;

        #endregion Private Members

        #region Constructors

        protected AutoLevelAlgorithmBase(AutoLevelAssistChannel channel)
        {
            Channel = channel;
            Steps = new List<AutoLevelAssistStep>();
            // Scores are created on the UI dispatcher, so Application.Current must exist when an
            // algorithm is built.
            Scores = new DispatcherCollection<AutoLevelAssistScore>(Application.Current.Dispatcher);

            ParentDispatcher = Application.Current.Dispatcher;

            Stats = new AutoLevelAssistStats(Scores);
            ProgressPercent = 0;
        }

        #endregion Constructors

        #region Events

        public event EventHandler Done;

        #endregion Events

        #region Public Properties

        public double ProgressPercent
        {
            get
            {
                return _progressPercent;
            }

            protected set
            {
                _progressPercent = value;
                OnPropertyChanged("ProgressPercent");
            }
        }

        public DispatcherCollection<AutoLevelAssistScore> Scores { get; private set; }

        public AutoLevelAssistStats Stats { get; protected set; }

        public List<AutoLevelAssistStep> Steps { get; protected set; }

        public AutoLevelAssistStep CurrentStep { get; protected set; }

        public uint StartLevel { get; protected set; }

        public bool IsInPreSeek { get; protected set; }

        public bool IsDone { get; private set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Iterate through all of the steps that we're analyzing to find the one with the highest audio quality score.
        /// </summary>
        /// <returns>The best step or null if there are no steps to iterate.</returns>
        public AutoLevelAssistStep GetBestStep()
        {
            AutoLevelAssistStep bestStep = null;
            // Starting at float.MinValue lets any finite average win; a strict greater-than keeps
            // the earliest step on ties, and a NaN average is never chosen.
            float bestStepAvgScore = float.MinValue;

            foreach (var step in Steps)
            {
                if (step.AverageScore > bestStepAvgScore)
                {
                    bestStepAvgScore = step.AverageScore;
                    bestStep = step;
                }
            }

            return bestStep;
        }

        #endregion  Public Methods

        #region Protected Properties

        protected Dispatcher ParentDispatcher { get; private set; }
        protected AutoLevelAssistChannel Channel { get; private set; }

        // Keeps track of the number of missed files.  It is possible that some random missed file here or there is an
        // irregularity, thus we want to be able to keep going, but if we make it too high, we want to stop and display
        // a message to the user.
        protected uint MissedFileCount { get; set; }

        protected uint PreSeekLevel { get; set; }
        protected int CurrentStepIndex { get; set; }

        #endregion Protected Properties

        #region Protected Methods

        /// <summary>
        /// In pre-seek it returns the current level and then increments; otherwise it uses the
        /// current step's level, so CurrentStep must be set.
        /// </summary>
        protected uint GetNextAudioLevel()
        {
            uint audioLevel;

            if (IsInPreSeek)
            {
                audioLevel = PreSeekLevel;
                PreSeekLevel += PRESEEK_STEP_LEVEL;
            }
            else
            {
                audioLevel = CurrentStep.AudioLevel;
            }

            return audioLevel;
        }

        /// <summary>
        /// Adds the score to the current step; a complete step moves on to the next one, whose level
        /// is set through setLevel. True once the last step is complete.
        /// </summary>
        protected bool AddToCurrentStep(AutoLevelAssistScore score, Action<uint> setLevel)
        {
            bool done = false;
            CurrentStep.Scores.Add(score);
            if (CurrentStep.IsComplete)
            {
                if (CurrentStepIndex + 1 < Steps.Count)
                {
                    CurrentStepIndex++;
                    CurrentStep = Steps[CurrentStepIndex];
                    setLevel(GetNextAudioLevel());
                }
                else
                {
                    done = true;
                }
            }

            CalculateProgressPercent();
            return done;
        }

        /// <summary>
        /// Marks the algorithm done and raises Done on the calling thread.
        /// </summary>
        public void Stop()
        {
            IsDone = true;
            EventHandler handler = Done;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        protected object _lockObj = new object();

        /// <summary>
        /// Calculate the percentage of completion for the auto-level assist test.         
        /// Basically, we say the total number of samples is 100% complete, and we figure out the percentage
        /// of complete based on the sample size.
        /// </summary>
        protected void CalculateProgressPercent()
        {
            // Calculate the total number of data samples we will end up looking for if we check each
            // audio level	
            uint totalNumSamples = 0;
            int numSamplesComplete = 0;
            foreach (var step in Steps)
            {
                totalNumSamples += step.SampleSize;
            }

            // With no steps or zero sample sizes the result is 0, which also shows the bar as
            // indeterminate.
            if (totalNumSamples <= 0)
            {
                ProgressPercent = 0;
                return;
            }

            // Counts scores through CurrentStepIndex inclusive, so the index must stay within
            // Steps.
            for (int index = 0; index <= CurrentStepIndex; index++)
            {
                numSamplesComplete += Steps[index].Scores.Count;
            }

            // For example, steps of 10 samples each, 20 total, with 15 scores collected give 75
            // percent.
            float percentComplete = ((float)numSamplesComplete / totalNumSamples) * 100.0f;

            // Steps may collect more scores than their sample size, so the result is capped at
            // 100.
            if (percentComplete > 100)
            {
                percentComplete = 100;
            }

            ProgressPercent = percentComplete;
        }

        /// <summary>
        /// Setup the different steps for us to iterate through while we attempt to find the best option.
        /// </summary>
        protected abstract void CreateSteps();
        public abstract void AddScore(AutoLevelAssistScore score);

        #endregion Protected Methods
    }
}
