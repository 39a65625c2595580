/*
 * Holds a cycle number and a latency in milliseconds as a PTT_TPT_LATENCY message. It is built
 * from values or from the first two comma-separated fields of a string, written back in that order
 * after the base text, and copied by Clone with a cloned header.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace Welsaro.Components.Messages.PTT
{
    public class TPTLatencyMessage : Message
    {
        public TPTLatencyMessage(MessageHeader header, uint cycleNumber, float latencyMS)
            : base (header, MessageTypes.PTT_TPT_LATENCY)
        {
            this.CycleNumber = cycleNumber;
            this.LatencyMS = latencyMS;
        }
        
        public TPTLatencyMessage(MessageHeader header, string unparsedMessage)
            : base(header, MessageTypes.PTT_TPT_LATENCY)
        {
            string[] parts = unparsedMessage.Split(',');
            this.CycleNumber = UInt32.Parse(parts[0]);
            // The latency is parsed with en-US, so "3.25" gives 3.25 whatever the machine culture.
            // A missing second field throws, and extra fields are ignored.
            this.LatencyMS = float.Parse(parts[1], new CultureInfo("en-US"));
        }

        public uint CycleNumber { get; private set;  }
        public float LatencyMS { get; private set; }

        public override string GetString(bool includeHeader)
        {
            // Formatting with en-US keeps the dot decimal mark that the text constructor reads.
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
            return new TPTLatencyMessage(this.Header.Clone(), this.CycleNumber, this.LatencyMS);
        }

    }
}
