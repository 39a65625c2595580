/*
 * Immutable record that pairs a logical channel index with the DNIS and ANI strings given to the
 * constructor.
 */
using System;

namespace Welsaro.Components.ConnectionAssistant.Model
{
    public class ChannelNumberInfo
    {
        public ChannelNumberInfo(UInt32 channelIndex, string dnis, string ani)
        {
            LogicalChannelIndex = channelIndex;
            DNIS = dnis;
            ANI = ani;
        }

        public UInt32 LogicalChannelIndex { get; private set; }
        public String DNIS { get; private set; }
        public String ANI { get; private set; }
    }
}
