using System.Collections.Generic;
using System.Linq;
using Welsaro.Components.Messages.PTT;

namespace Welsaro.Components.Messages
{
    /// <summary>
    /// Push-to-talk figures of one channel's messages, worked out by CalculateValues.
    /// </summary>
    public class PTTStatistics
    {
        private readonly List<IMessage> _messages;

        public PTTStatistics(List<IMessage> messages)
        {
            _messages = messages;
        }

        public float MeanTPTLatencyMS { get; private set; }
        public float MeanPTHLatencyMS { get; private set; }
        public int PTTErrorCount { get; private set; }

        /// <summary>
        /// True when the list holds any push-to-talk event, error or latency message.
        /// </summary>
        public static bool ContainsPTTData(List<IMessage> messages)
        {
            return messages.Any(m => m is PTTEventMessage || m is PTTErrorMessage || m is TPTLatencyMessage || m is PTHLatencyMessage);
        }

        /// <summary>
        /// A mean without any latency message is 0.
        /// </summary>
        public void CalculateValues()
        {
            var tpt = _messages.OfType<TPTLatencyMessage>().ToList();
            MeanTPTLatencyMS = tpt.Count > 0 ? tpt.Average(m => m.LatencyMS) : 0;
            var pth = _messages.OfType<PTHLatencyMessage>().ToList();
            MeanPTHLatencyMS = pth.Count > 0 ? pth.Average(m => m.LatencyMS) : 0;
            PTTErrorCount = _messages.OfType<PTTErrorMessage>().Count();
        }
    }
}
