using Welsaro.Components.MVVM;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.TaskFramework.Tasks;
using System.ComponentModel;

namespace Welsaro.Components.TaskFramework.Channels
{
    /// <summary>
    /// Ties one task and one device to a numbered logical channel; Task and Device may be null when
    /// nothing is assigned.
    /// </summary>
    public interface ILogicalChannel : INotifyPropertyChanged
    {
        /// <summary>
        /// The logical channel index (1,2,3,...).
        /// </summary>
        uint LogicalChannelIndex { get; set; }
        /// <summary>
        /// A descriptive name for the channel
        /// </summary>
        string DisplayName { get; set; }
        /// <summary>
        /// The task, if any, that is running on this channel
        /// </summary>
        ITask Task { get; set; }
        /// <summary>
        /// The device, if any,  that is associated with this channel
        /// </summary>
        ILogicalDevice Device { get; set; }
    }
}
