/*
 * Exposes a channel's Status, its CurrentCycle and the percentage of cycles done, passing on the
 * channel's PropertyChanged notices under its own property names. Status and CurrentCycle are read
 * straight from the channel, while CycleCount comes from the task descriptor of the channel
 * descriptor. A CurrentCycle change also raises TaskProgress, because that value is derived from
 * it.
 */
using System.ComponentModel;
using Welsaro.Components.MVVM;
using Welsaro.Components.Tasks.AudioQuality.Model;

namespace Welsaro.Components.Tasks.AudioQuality.ViewModel
{
    /// <summary>
    /// A channel's state and progress through its cycles (current cycle of the task's cycle count,
    /// in percent; 0 while the count is open-ended).
    /// </summary>
    public class ChannelProgressViewModel : ViewModelBase
    {
        private readonly IAudioQualityChannel _channel;

        public ChannelProgressViewModel(IAudioQualityChannel channel)
        {
            _channel = channel;
            _channel.PropertyChanged += OnChannelChanged;
        }

        public string Status { get { return _channel.Status; } }

        public uint CurrentCycle { get { return _channel.CurrentCycle; } }

        public uint CycleCount
        {
            get
            {
                // A missing channel descriptor, or a task descriptor that is not an
                // AQTaskDescriptor, gives 0, which TaskProgress shows as 0%.
                var descriptor = _channel.ChannelDescriptor?.TaskDescriptor as AQTaskDescriptor;
                return descriptor == null ? 0 : descriptor.CycleCount;
            }
        }

        public int TaskProgress
        {
            // The zero check avoids division by zero. The cycle is capped at the count, keeping
            // the result within 0 to 100, and integer division truncates: cycle 3 of 8 gives 300 /
            // 8 = 37, and cycle 10 of 8 gives 100.
            get { return CycleCount == 0 ? 0 : (int)(100 * System.Math.Min(CurrentCycle, CycleCount) / CycleCount); }
        }

        private void OnChannelChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Status":
                    OnPropertyChanged(nameof(Status));
                    break;
                case "CurrentCycle":
                    OnPropertyChanged(nameof(CurrentCycle));
                    OnPropertyChanged(nameof(TaskProgress));
                    break;
            }
        }

        protected override void OnDispose()
        {
            _channel.PropertyChanged -= OnChannelChanged;
            base.OnDispose();
        }
    }
}
