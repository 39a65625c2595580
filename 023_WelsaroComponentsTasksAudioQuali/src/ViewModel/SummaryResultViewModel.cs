/*
 * Wraps one MOS summary result message for display, formatting its score, cycle, timestamp and
 * audio level as strings on each read. The constructor fixes the signal level and its label once,
 * based on the message's concrete type. P862 results show InsGain, P863 results show Attenuation,
 * and any other type leaves both empty. Playback is handed to the channel chart view model,
 * together with the current message.
 */
using Welsaro.Components.MVVM;
using Welsaro.Components.Messages;

namespace Welsaro.Components.Tasks.AudioQuality.ViewModel
{
    public class SummaryResultViewModel : ViewModelBase
    {
        private ChannelChartViewModel _chartVM;
        private MOSSummaryResultBaseMessage _message;
        private string signalLevel;
        private string signalLevelLabel;

        public SummaryResultViewModel(MOSSummaryResultBaseMessage message, ChannelChartViewModel chartVM)
        {
            _message = message;
            if (message is P862SummaryResultMessage)
            {
                // Three decimals are shown, so an InsGain of 1.23456 becomes "1.235".
                SignalLevel = (message as P862SummaryResultMessage).InsGain.ToString("0.000");
                SignalLevelLabel = "Ins Gain:";
            }
            else if (message is P863SummaryResultMessage)
            {
                SignalLevel = (message as P863SummaryResultMessage).Attenuation.ToString("0.000");
                SignalLevelLabel = "Attenuation:";
            }
            else 
            {
                SignalLevel = string.Empty;
                SignalLevelLabel = string.Empty;
            }
            _chartVM = chartVM;
        }

        #region Public Properties
        public float Score
        {
            get
            {
                return _message.Score;
            }
        }

        public uint Cycle
        {
            get
            {
                return _message.CycleNumber;
            }
        }

        public string ScoreString
        {
            get
            {
                // The score uses the same three-decimal format, so 3.5 shows as "3.500".
                return _message.Score.ToString("0.000");
            }
        }

        public string CycleString
        {
            get
            {
                return _message.CycleNumber.ToString();
            }
        }

        public string TimeStampUTC
        {
            get
            {
                return _message.TimeStampUTC.ToString();
            }
        }

        public string SignalLevel
        {
            get
            {
                return signalLevel;
            }
            private set
            {
                SetProperty(ref signalLevel, value, "SignalLevel");
            }
        }

        public string SignalLevelLabel
        {
            get
            {
                return signalLevelLabel;
            }
            private set
            {
                SetProperty(ref signalLevelLabel, value, "SignalLevelLabel");
            }
        }

        public string AudioLevel
        {
            get
            {
                return _message.HardwareAudioLevel.ToString();
            }
        }

        public MOSSummaryResultBaseMessage Message
        {
            get
            {
                return _message;
            }
            // A new message changes what the getters and PlaybackFile read. SignalLevel and
            // SignalLevelLabel keep the values derived from the constructor's message, and no
            // change notification is raised.
            set
            {
                _message = value;
            }
        }
        #endregion
        
        #region Public Methods
        public void PlaybackFile()
        {
            // Without a chart view model, playback does nothing.
            if (_chartVM == null)
                return;

            _chartVM.PlaybackFile(_message);
        }
        #endregion
    }
}
