/*
 * Shows the result of an auto-level run for one channel and lets the user choose, separately for
 * input and output, between the level the run found and the level saved on the channel. The
 * constructor takes the best downlink step as the input candidate and the best uplink step as the
 * output candidate, and a null best step marks that side invalid. CreateOptions builds two options
 * per side and hooks their change events, which record the chosen option in a field. ApplyChanges
 * later reads those fields and writes the chosen levels to the channel's audio channel.
 */
using Welsaro.Components.MVVM;
using Welsaro.Nomad.AutoLevelAssist.Model;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Welsaro.Nomad.AutoLevelAssist.ViewModel
{
    public class ResultViewModel : ViewModelBase
    {
        #region Private Variables

        private AutoLevelAssistChannel _channel;
        private LevelOption _selectedInputLevelOption;
        private LevelOption _selectedOutputLevelOption;

        #endregion Private Variables

        #region Constructors

        public ResultViewModel(AutoLevelAssistChannel channel)
        {
            _channel = channel;

            // ChannelIndex is zero-based, so index 0 is shown as "Channel 1".
            DisplayName = "Channel " + (channel.ChannelIndex + 1);
            SavedInputLevel = _channel.SavedInputLevel;
            SavedOutputLevel = _channel.SavedOutputLevel;

            // GetBestStep returns the step with the highest AverageScore, or null when the
            // algorithm has no steps; the downlink result supplies the input level.
            AutoLevelAssistStep downlinkStep = channel.DownlinkAlgorithm.GetBestStep();
            if (downlinkStep != null)
            {
                IsInputLevelValid = true;
                BestInputLevel = downlinkStep.AudioLevel;
                BestDownlinkScore = downlinkStep.AverageScore;            
            }
            else
            {
                // When invalid, BestInputLevel and BestDownlinkScore keep their default of zero,
                // and CreateOptions disables the New choice.
                IsInputLevelValid = false;
            }

            AutoLevelAssistStep uplinkStep = channel.UplinkAlgorithm.GetBestStep();
            if (uplinkStep != null)
            {
                IsOutputLevelValid = true;
                BestOutputLevel = uplinkStep.AudioLevel;
                BestUplinkScore = uplinkStep.AverageScore;            
            }
            else
            {
                IsOutputLevelValid = false;
            }

            CreateOptions();
        }        

        #endregion Constructors
        
        #region Public Properties

        public ObservableCollection<OptionViewModel<LevelOption>> InputOptions { get; private set; }
        public ObservableCollection<OptionViewModel<LevelOption>> OutputOptions { get; private set; }
        public int SavedInputLevel { get; private set; }        
        public uint BestInputLevel { get; private set; }
        public float BestDownlinkScore { get; private set; }
        public int SavedOutputLevel { get; private set; }
        public uint BestOutputLevel { get; private set; }
        public float BestUplinkScore { get; private set; }
        public bool IsOutputLevelValid { get; private set; }
        public bool IsInputLevelValid { get; private set; }

        #endregion Public Properties

        #region Public Methods

        public override void ApplyChanges()
        {
            // Both switches below overwrite these starting values, since each has a default
            // branch.
            int newInputLevel = _channel.SavedInputLevel;
            int newOutputLev = _channel.SavedOutputLevel;

            switch (_selectedInputLevelOption)
            {
                case LevelOption.New:
                    newInputLevel = (int)BestInputLevel;
                    break;

                // Saved, and any value other than New, uses the saved level captured at
                // construction; Saved is the enum's first member and so is also the default of the
                // selection field.
                case LevelOption.Saved:
                default:
                    newInputLevel = (int)SavedInputLevel;
                    break;
            }

            switch (_selectedOutputLevelOption)
            {
                case LevelOption.New:
                    newOutputLev = (int)BestOutputLevel;
                    break;

                case LevelOption.Saved:
                default:
                    newOutputLev = (int)SavedOutputLevel;
                    break;
            }

            // Nothing is written to the channel before this point, so changing the selections
            // alone never alters the audio channel's levels.
            _channel.AudioQualityChannel.AudioChannel.InputLevel = newInputLevel;
            _channel.AudioQualityChannel.AudioChannel.OutputLevel = newOutputLev;
        }

        #endregion Public Methods

        #region Private Methods

        private void CreateOptions()
        {
            InputOptions = new ObservableCollection<OptionViewModel<LevelOption>>();
            InputOptions.Add(new OptionViewModel<LevelOption>("Use Auto Level Assist Input Level", LevelOption.New));
            InputOptions.Add(new OptionViewModel<LevelOption>("Use Saved Input Level", LevelOption.Saved));

            // Handlers are attached before any option is selected, so any change notification
            // raised by the selections below reaches OnInputOptionChanged.
            foreach (OptionViewModel<LevelOption> option in InputOptions)
            {
                option.IsEnabled = true;
                option.PropertyChanged += OnInputOptionChanged;
            }

            if (IsInputLevelValid)
            {
                InputOptions[0].IsSelected = true;
            }
            else
            {
                // Without a valid best step the New choice is disabled and Saved is preselected,
                // so the user can only keep the saved level.
                InputOptions[0].IsEnabled = false;
                InputOptions[1].IsSelected = true;
            }

            // Output options mirror the input ones and are keyed on the uplink result.
            OutputOptions = new ObservableCollection<OptionViewModel<LevelOption>>();
            OutputOptions.Add(new OptionViewModel<LevelOption>("Use Auto Level Assist Output Level", LevelOption.New));
            OutputOptions.Add(new OptionViewModel<LevelOption>("Use Saved Output Level", LevelOption.Saved));

            foreach (OptionViewModel<LevelOption> option in OutputOptions)
            {
                option.IsEnabled = true;
                option.PropertyChanged += OnOutputOptionChanged;
            }

            if (IsOutputLevelValid)
            {
                OutputOptions[0].IsSelected = true;
            }
            else
            {
                OutputOptions[0].IsEnabled = false;
                OutputOptions[1].IsSelected = true;
            }
        }

        private void OnInputOptionChanged(object sender, PropertyChangedEventArgs e)
        {
            OptionViewModel<LevelOption> option = sender as OptionViewModel<LevelOption>;
            if (option == null)
            {
                return;
            }

            // Deselection events are ignored and only the option becoming selected updates the
            // stored choice, so switching between the two options leaves the field on the newly
            // selected one.
            if (option.IsSelected)
            {
                _selectedInputLevelOption = option.GetValue();
            }
        }

        private void OnOutputOptionChanged(object sender, PropertyChangedEventArgs e)
        {
            OptionViewModel<LevelOption> option = sender as OptionViewModel<LevelOption>;
            if (option == null)
            {
                return;
            }

            if (option.IsSelected)
            {
                _selectedOutputLevelOption = option.GetValue();
            }
        }

        #endregion Private Methods

        #region Enums

        public enum LevelOption
        {
            Saved,
            New,
        }

        #endregion Enums
    }
}
