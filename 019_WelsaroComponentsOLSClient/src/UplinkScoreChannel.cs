/*
 * Holds one channel's pending uplink messages, with the logical index and dialing numbers copied
 * from its metadata when it is built.
 */
using System.Collections.Generic;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework;


namespace Welsaro.Components.OLSClient
{
    public class UplinkScoreChannel
    {
        /// <summary>
        /// The private setter keeps this the same list instance; UplinkScoreCollector fills and
        /// drains it while holding ClientLock.
        /// </summary>
        internal List<MOSSummaryResultBaseMessage> MessagesToGet { get; private set; }
        public uint LogicalChannelIndex { get; private set; }
        public string DNIS { get; private set; }
        public string ANI { get; private set; }

        public UplinkScoreChannel(ChannelMetaData metaData)
        {
            MessagesToGet = new List<MOSSummaryResultBaseMessage>();
            LogicalChannelIndex = metaData.LogicalChannelIndex;
            DNIS = metaData.NumberToDial;
            ANI = metaData.NumberDialingFrom;
        }
    }
}
