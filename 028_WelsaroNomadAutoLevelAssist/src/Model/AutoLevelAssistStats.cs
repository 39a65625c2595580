/*
 * Keeps running statistics over a score collection by handling its change events: every added
 * score becomes the last score, and one whose effective score beats the best so far also sets the
 * best score, level and insertion gain. The properties raise change notifications through
 * SetProperty, so a bound view follows them. Only additions made after construction are counted;
 * scores already in the collection, removals, replacements and resets leave the statistics as they
 * are.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Welsaro.Components.MVVM;

namespace Welsaro.Nomad.AutoLevelAssist.Model
{
    /// <summary>
    /// Follows an algorithm's score collection: the last score and the best one so far, with the
    /// level and insertion gain it was measured at.
    /// </summary>
    public class AutoLevelAssistStats : ViewModelBase
    {
        /// <summary>
        /// Starts at 0, so a best is recorded only once an effective score is above 0; until then
        /// BestScoreAudioLevel stays 0.
        /// </summary>
        private float _bestScore;
        private uint _bestScoreAudioLevel;
        private float _bestScoreInsGain;
        private uint _lastAudioLevel;
        private float _lastScore;

        public AutoLevelAssistStats(ObservableCollection<AutoLevelAssistScore> scores)
        {
            Scores = scores;
            Scores.CollectionChanged += OnScoresChanged;
        }

        public ObservableCollection<AutoLevelAssistScore> Scores { get; private set; }

        public float BestScore
        {
            get { return _bestScore; }
            private set { SetProperty(ref _bestScore, value, "BestScore"); }
        }

        public uint BestScoreAudioLevel
        {
            get { return _bestScoreAudioLevel; }
            private set { SetProperty(ref _bestScoreAudioLevel, value, "BestScoreAudioLevel"); }
        }

        public float BestScoreInsGain
        {
            get { return _bestScoreInsGain; }
            private set { SetProperty(ref _bestScoreInsGain, value, "BestScoreInsGain"); }
        }

        public uint LastAudioLevel
        {
            get { return _lastAudioLevel; }
            private set { SetProperty(ref _lastAudioLevel, value, "LastAudioLevel"); }
        }

        public float LastScore
        {
            get { return _lastScore; }
            private set { SetProperty(ref _lastScore, value, "LastScore"); }
        }

        private void OnScoresChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Remove, Replace, Move and Reset are ignored, so a best score stays even after its
            // score leaves the collection.
            if (e.Action != NotifyCollectionChangedAction.Add)
            {
                return;
            }

            // NewItems may hold several scores; they are taken in order and the last one ends up
            // as LastScore.
            foreach (AutoLevelAssistScore score in e.NewItems)
            {
                // The raw score, so an overdriven measurement still shows its value here while its
                // effective score of 0 keeps it from becoming the best.
                LastScore = score.Score;
                LastAudioLevel = score.AudioLevel;

                // Strictly greater: a tie keeps the earlier level. With 3.1 at level 10 and then
                // 3.1 at 13, the best stays at 10; an overdriven 4.0 at 16 counts as 0 and changes
                // nothing.
                if (score.EffectiveScore > BestScore)
                {
                    BestScore = score.EffectiveScore;
                    BestScoreAudioLevel = score.AudioLevel;
                    BestScoreInsGain = score.InsGain;
                }
            }
        }
    }
}
