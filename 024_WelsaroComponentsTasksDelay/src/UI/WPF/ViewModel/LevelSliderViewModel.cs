/*
 * Backs one level slider whose value is written into the descriptor field chosen by its display
 * name and shown as a dB string.
 */
using Welsaro.Components.MVVM;
using Welsaro.Components.Tasks.Delay.Model;

namespace Welsaro.Components.Tasks.Delay.UI.WPF.ViewModel
{
    public class LevelSliderViewModel : ViewModelBase   
    {
        private string _dBString;

        private DelayTaskDescriptor _taskDescriptor;

        private int _value;
        public int Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
                UpdateDBString();
                OnPropertyChanged(nameof(Value));
            }
        }

        public string DBString
        {
            get
            {
                return _dBString;
            }
            private set
            {
                _dBString = value;
                OnPropertyChanged(nameof(DBString));
            }
        }

        public int MaxValue { get; private set; }

        public LevelSliderViewModel(DelayTaskDescriptor taskDesc, string displayName, int maxValue, int defaultValue)
        {
            _taskDescriptor = taskDesc;
            DisplayName = displayName;
            MaxValue = maxValue;
            // DisplayName must be set before Value, because the Value setter picks the descriptor
            // field by that name. A name other than the two handled below updates only the dB
            // text.
            Value = defaultValue;            
        }

        private void UpdateDBString()
        {
            switch(DisplayName)
            {
                case "Source Level":
                    _taskDescriptor.SourceChannelOutputLevel = Value;
                    break;

                case "Detection Level":
                    _taskDescriptor.DestinationChannelInputLevel = Value;
                    break;
            }

            // Each step is 0.5 dB, with 255 at 31.5 dB: 196 gives 31.5 - 0.5 × 59 = 2 dB, and 0
            // gives -96 dB.
            DBString = string.Format("{0} dB", 31.5 - 0.5 * (255 - Value));
        }
    }
}
