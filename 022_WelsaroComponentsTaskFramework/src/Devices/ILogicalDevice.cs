using System;
using System.ComponentModel;

namespace Welsaro.Components.TaskFramework.Devices
{
    /// <summary>
    /// Interface for a device which has 1-to-1 device relation with a physical channel.
    /// </summary>
    public interface ILogicalDevice : INotifyPropertyChanged
    {
        uint PhysicalChannelIndex { get; set; }
        IPhysicalDevice PhysicalDevice { get; set; }

        /// <summary>
        /// These use MessageEventArgs, while the same-named events on IPhysicalDevice use
        /// DeviceMessageStringDelegate.
        /// </summary>
        event EventHandler<MessageEventArgs> MessageToDevice;
        event EventHandler<MessageEventArgs> MessageFromDevice;
    }
}
