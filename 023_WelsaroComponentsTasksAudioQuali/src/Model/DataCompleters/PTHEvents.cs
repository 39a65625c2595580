using Welsaro.Components.Messages;
using Welsaro.Components.Messages.PTT;

namespace Welsaro.Components.Tasks.AudioQuality.Model.DataCompleters
{
    /// <summary>
    /// A PTT press on the sending side paired with the first packet heard on the receiving side:
    /// the push-to-hear latency of one talk burst.
    /// </summary>
    public class PTHEvents
    {
        public PTHEvents(PTTEventMessage pttDownMessage)
        {
            PTTDownMessage = pttDownMessage;
        }

        public PTTEventMessage PTTDownMessage { get; private set; }

        /// <summary>Null until a first-packet event is paired with the press.</summary>
        public PTTEventMessage FirstPacketMessage { get; set; }

        public PTHLatencyMessage GetLatencyMessage(MessageHeader header, uint cycleNumber)
        {
            return new PTHLatencyMessage(header, cycleNumber,
                (float)(FirstPacketMessage.TimeStampUTC - PTTDownMessage.TimeStampUTC).TotalMilliseconds);
        }
    }
}
