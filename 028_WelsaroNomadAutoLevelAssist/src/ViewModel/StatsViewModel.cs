/*
 * Mirrors the live statistics of one auto-level algorithm for display. The constructor subscribes
 * to change events on both the algorithm and its Stats object, shares the Stats score collection,
 * and copies the current progress. From then on each handler copies a single value across whenever
 * the matching property name is raised, and this view model's own setters raise the same names
 * again for bound views. Progress arrives as a double and is narrowed to float.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Welsaro.Components.MVVM;
using Welsaro.Nomad.AutoLevelAssist.Model;

namespace Welsaro.Nomad.AutoLevelAssist.ViewModel
{
    public class StatsViewModel : ViewModelBase
    {
        #region Private Variables

        private AutoLevelAlgorithmBase _algorithm;
        private float _bestScore;
        private float _bestScoreAudioLevel;
        private float _bestScoreInsGain;
        private bool _isProgressIndeterminate;
        private uint _lastAudioLevel;
        private float _lastScore;
        private float _progressPercent;
        private AutoLevelAssistStats _stats;

        #endregion Private Variables

        #region Constructors

        public StatsViewModel(AutoLevelAlgorithmBase algorithm, string displayName)
        {            
            _algorithm = algorithm;
            // Only the ProgressPercent notification from the algorithm is acted on; the Stats
            // object supplies everything else.
            _algorithm.PropertyChanged += OnAlgorithmChanged;

            DisplayName = displayName;

            _stats = _algorithm.Stats;
            _stats.PropertyChanged += OnStatsChanged;

            // The collection is shared by reference, so items added to the Stats object's
            // collection show up here without any handler.
            Scores = _stats.Scores;

            // Reading progress once here covers any value set before the handler above was
            // attached.
            ProgressPercent = (float)_algorithm.ProgressPercent;
        }

        #endregion Constructors

        #region Public Properties

        public ObservableCollection<AutoLevelAssistScore> Scores { get; private set; }

        public float ProgressPercent
        {
            get
            {
                return _progressPercent;
            }

            private set
            {
                _progressPercent = value;
                // A progress of exactly zero is shown as indeterminate, as happens before any
                // score is counted; any nonzero value, such as 12.5, switches the display to
                // determinate.
                IsProgressIndeterminate = (_progressPercent == 0);        
                OnPropertyChanged("ProgressPercent");
            }
        }

        public float LastScore
        {
            get
            {
                return _lastScore;
            }

            private set
            {
                _lastScore = value;
                OnPropertyChanged("LastScore");
            }
        }

        public uint LastAudioLevel
        {
            get
            {
                return _lastAudioLevel;
            }

            private set
            {
                _lastAudioLevel = value;
                OnPropertyChanged("LastAudioLevel");
            }
        }

        public float BestScore
        {
            get
            {
                return _bestScore;
            }

            private set
            {
                _bestScore = value;
                OnPropertyChanged("BestScore");
            }
        }

        public float BestScoreInsGain
        {
            get
            {
                return _bestScoreInsGain;
            }

            private set
            {
                _bestScoreInsGain = value;
                OnPropertyChanged("BestScoreInsGain");
            }
        }

        public float BestScoreAudioLevel
        {
            get
            {
                return _bestScoreAudioLevel;
            }

            private set
            {
                _bestScoreAudioLevel = value;
                OnPropertyChanged("BestScoreAudioLevel");
            }
        }

        public bool IsProgressIndeterminate
        {
            get
            {
                return _isProgressIndeterminate;
            }

            private set
            {
                _isProgressIndeterminate = value;
                OnPropertyChanged("IsProgressIndeterminate");
            }
        }

        #endregion Public Properties

        #region Private Methods

        private void OnAlgorithmChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names are matched as strings, so renaming a property on the algorithm or on
            // Stats without updating these cases silently stops the copy.
            switch (e.PropertyName)
            {
                case "ProgressPercent":
                    // The value is read back from the algorithm, since the event carries only the
                    // property name.
                    ProgressPercent = (float)_algorithm.ProgressPercent;
                    break;
            }
        }

        private void OnStatsChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "BestScore":
                    BestScore = _stats.BestScore;
                    break;

                case "BestScoreAudioLevel":
                    BestScoreAudioLevel = _stats.BestScoreAudioLevel;
                    break;

                case "BestScoreInsGain":
                    BestScoreInsGain = _stats.BestScoreInsGain;
                    break;

                case "LastAudioLevel":
                    LastAudioLevel = _stats.LastAudioLevel;
                    break;

                case "LastScore":
                    LastScore = _stats.LastScore;
                    break;

                // Any other property name from Stats is ignored without raising anything.
                default:
                    return;
            }
        }

        #endregion Private Methods
    }    
}
