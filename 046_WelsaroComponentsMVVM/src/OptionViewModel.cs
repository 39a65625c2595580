namespace Welsaro.Components.MVVM
{
    /// <summary>
    /// One choice of a radio-button group: its text is the DisplayName, its value comes back from
    /// GetValue.
    /// </summary>
    public class OptionViewModel<T> : ViewModelBase
    {
        private readonly T _value;
        private bool _isSelected;
        private bool _isEnabled;

        public OptionViewModel(string text, T value)
        {
            DisplayName = text;
            _value = value;
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetProperty(ref _isEnabled, value); }
        }

        public T GetValue()
        {
            return _value;
        }
    }
}
