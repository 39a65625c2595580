/*
 * Event data pairing a channel index with a typed value, both publicly settable, shaped like
 * BluetoothModuleEventArgs.
 */
namespace Welsaro.Components.TaskFramework.Devices
{
    using System;

    public class LandLineModuleEventArgs<T> : EventArgs
    {
        public LandLineModuleEventArgs(int channelIndex, T value)
        {
            ChannelIndex = channelIndex;
            Value = value;
        }

        public int ChannelIndex { get; set; }

        public T Value { get; set; }
    }
}
