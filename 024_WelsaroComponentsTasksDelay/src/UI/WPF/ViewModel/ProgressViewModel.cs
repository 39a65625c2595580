/*
 * Mirrors a delay channel's progress for display. The display refreshes whenever the channel
 * reports a change to CurrentCycle, CycleProgress or State. Each such change recomputes all five
 * display properties from the channel. Each setter raises PropertyChanged only when its value
 * actually differs, so repeated updates with the same numbers stay silent.
 */
using System.ComponentModel;
using Welsaro.Components.MVVM;
using Welsaro.Components.Tasks.Delay.Model;

namespace Welsaro.Components.Tasks.Delay.UI.WPF.ViewModel
{
    public class ProgressViewModel : ViewModelBase
    {
        private int _cycleProgress;
        private string _cycleProgressString;
        private string _state;
        private int _taskProgress;
        private string _taskProgressString;

        /// <summary>
        /// The view-model keeps no reference to the channel; each update reads everything from the
        /// event sender.
        /// </summary>
        public ProgressViewModel(DelayTaskChannel channel)
        {
            channel.PropertyChanged += OnChannelChanged;
        }

        public int TaskProgress
        {
            get
            {
                return _taskProgress;
            }
            private set
            {
                if (_taskProgress == value)
                {
                    return;
                }

                _taskProgress = value;
                OnPropertyChanged("TaskProgress");
            }
        }

        public string TaskProgressString
        {
            get
            {
                return _taskProgressString;
            }
            private set
            {
                if (_taskProgressString == value)
                {
                    return;
                }

                _taskProgressString = value;
                OnPropertyChanged("TaskProgressString");
            }
        }

        public int CycleProgress
        {
            get
            {
                return _cycleProgress;
            }
            private set
            {
                if (_cycleProgress == value)
                {
                    return;
                }

                _cycleProgress = value;
                OnPropertyChanged("CycleProgress");
            }
        }

        public string CycleProgressString
        {
            get
            {
                return _cycleProgressString;
            }
            private set
            {
                if (_cycleProgressString == value)
                {
                    return;
                }

                _cycleProgressString = value;
                OnPropertyChanged("CycleProgressString");
            }
        }

        public string State
        {
            get
            {
                return _state;
            }
            private set
            {
                if (_state == value)
                {
                    return;
                }

                _state = value;
                OnPropertyChanged("State");
            }
        }

        private void UpdateProgressFromChannel(DelayTaskChannel channel)
        {
            var descriptor = channel.ChannelDescriptor.TaskDescriptor;
            // Percent of cycles done, truncated toward zero: cycle 3 of 8 gives 3/8 × 100 = 37.5,
            // stored as 37.
            TaskProgress = (int)(((float)channel.CurrentCycle / (float)descriptor.Cycles) * 100);
            // Uses the raw counters, for example "Task Progress: Cycle 3/8".
            TaskProgressString = string.Format("Task Progress: Cycle {0}/{1}", channel.CurrentCycle, descriptor.Cycles);
            CycleProgress = channel.CycleProgress;
            // Built from the property just set, so the bar and the text show the same value.
            CycleProgressString = string.Format("Cycle Progress: {0}%", CycleProgress);

            State = channel.State;
        }

        private void OnChannelChanged(object sender, PropertyChangedEventArgs e)
        {
            var channel = sender as DelayTaskChannel;
            if (sender == null)
            {
                return;
            }

            // All three names run the same full refresh, so one event updates every progress
            // property together.
            switch (e.PropertyName)
            {
                case "CurrentCycle":
                case "CycleProgress":
                case "State":
                    UpdateProgressFromChannel(channel);
                    break;

                default:
                    break;
            }
        }
    }
}
