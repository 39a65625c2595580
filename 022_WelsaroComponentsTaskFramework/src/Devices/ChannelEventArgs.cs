/*
 * Event data reporting whether a flag on one channel is set or cleared; both values come from the
 * constructor and cannot change afterwards, since the setters are private.
 */
namespace Welsaro.Components.TaskFramework.Devices
{
    using System;

    using Welsaro.Components.TaskFramework;

    public class ChannelEventArgs : EventArgs
    {
        public ChannelEventArgs(bool isSet, int channelIndex)
        {
            IsSet = isSet;
            ChannelIndex = channelIndex;
        }

        public bool IsSet
        {
            get;
            private set;
        }

        public int ChannelIndex
        {
            get;
            private set;
        } // ChannelIndex
    } // ChannelEventArgs
}
