/*
 * Event data pairing a channel index with a typed value; unlike ChannelEventArgs, both stay
 * publicly settable after construction.
 */
namespace Welsaro.Components.TaskFramework.Devices
{
    using System;

    public class BluetoothModuleEventArgs<T> : EventArgs
    {
        public BluetoothModuleEventArgs(int channelIndex, T value)
        {
            ChannelIndex = channelIndex;
            Value = value;
        }

        public int ChannelIndex { get; set; }

        public T Value { get; set; }
    }
}
