/*
 * Holds a cycle number and a latency in milliseconds as a PTT_PTH_LATENCY message. The text
 * constructor reads them from the first two comma-separated fields. GetString writes them back in
 * the same order after the base text, with a dot as the decimal mark.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace Welsaro.Components.Messages.PTT
{
    public class PTHLatencyMessage : Message
    {
        public PTHLatencyMessage(MessageHeader header, uint cycleNumber, float latencyMS)
            : base (header, MessageTypes.PTT_PTH_LATENCY)
        {
            this.CycleNumber = cycleNumber;
            this.LatencyMS = latencyMS;
        }

        public PTHLatencyMessage(MessageHeader header, string unparsedMessage)
            : base(header, MessageTypes.PTT_PTH_LATENCY)
        {
            string[] parts = unparsedMessage.Split(',');
            this.CycleNumber = UInt32.Parse(parts[0]);
            // The fixed en-US culture makes "12.5" read as 12.5 on any machine. A missing second
            // field throws IndexOutOfRangeException, and any fields after the second are ignored.
            this.LatencyMS = float.Parse(parts[1], new CultureInfo("en-US"));
        }

        public uint CycleNumber { get; private set;  }
        public float LatencyMS { get; private set; }

        public override string GetString(bool includeHeader)
        {
            // LatencyMS is formatted with en-US, so the output uses a dot, which the text
            // constructor can read back.
            return string.Format(new CultureInfo("en-US"), "{0},{1},{2}", base.GetString(includeHeader),
                this.CycleNumber.ToString(), this.LatencyMS);
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            return new List<object> 
            { 
                base.GetObjectList(includeHeader),
                this.CycleNumber,
                this.LatencyMS
            };
        }

        public override IMessage Clone()
        {
            return new PTHLatencyMessage(this.Header.Clone(), this.CycleNumber, this.LatencyMS);
        }

    }
}
