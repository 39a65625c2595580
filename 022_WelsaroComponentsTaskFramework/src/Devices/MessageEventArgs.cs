/*
 * Event data delivering a Message together with the uint index of the physical channel it
 * concerns; both properties remain publicly settable.
 */
namespace Welsaro.Components.TaskFramework.Devices
{
    using System;

    using Welsaro.Components.Messages;

    public class MessageEventArgs : EventArgs
    {
        public uint PhysicalChannelIndex { get; set; }
        public Message Message { get; set; }

        public MessageEventArgs(uint physicalChannelIndex, Message message)
        {
            PhysicalChannelIndex = physicalChannelIndex;
            Message = message;
        }
    }
}
