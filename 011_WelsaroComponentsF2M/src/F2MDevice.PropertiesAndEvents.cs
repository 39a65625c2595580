/*
 * Declares the physical channel and device slots, plus the two message events that the main file
 * raises for echoed commands and for device messages.
 */
namespace Welsaro.Components.F2M
{
    using System;
    using Welsaro.Components.Messages;
    using Welsaro.Components.TaskFramework.Devices;

    public partial class F2MDevice
    {
        public uint PhysicalChannelIndex { get; set; }
        public IPhysicalDevice PhysicalDevice { get; set; }

        public event EventHandler<MessageEventArgs> MessageToDevice;
        public event EventHandler<MessageEventArgs> MessageFromDevice;
    }
}
