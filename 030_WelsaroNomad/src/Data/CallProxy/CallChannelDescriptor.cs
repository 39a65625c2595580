/*
 * Pairs a channel number with the number that channel dials. A campaign's ChannelList holds these.
 */
using MethodTimer;

namespace Welsaro.Nomad.Data.CallProxy
{
    public class CallChannelDescriptor
    {
        public int ChannelNumber { get; set; }
        public string NumberToDial { get; set; }

        [Time]
        public CallChannelDescriptor(int channelNumber, string numberToDial)
        {
            ChannelNumber = channelNumber;
            NumberToDial = numberToDial;
        }
    }
}
