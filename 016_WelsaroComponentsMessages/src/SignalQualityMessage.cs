/*
 * Holds an RSSI and an RXQUAL reading as a SIGNAL_QUALITY message. The text constructor reads them
 * from the first two comma-separated fields, and either field falls back to UNKNOWN_VALUE when it
 * does not parse. Both properties stay settable after construction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace Welsaro.Components.Messages
{
    public class SignalQualityMessage : Message
    {
        /// <summary>
        /// This is the value the text constructor stores when a field cannot be parsed.
        /// </summary>
        public const int UNKNOWN_VALUE = 99;
        private const int RSSI_INDEX = 0;
        private const int RXQUAL_INDEX = 1;

        public SignalQualityMessage(MessageHeader header, int rssi, uint rxqual)
            : base(header, MessageTypes.SIGNAL_QUALITY)
        {
            this.RSSI = rssi;
            this.RXQUAL = rxqual;
        }

        public SignalQualityMessage(MessageHeader header, string values)
            : base(header, MessageTypes.SIGNAL_QUALITY)
        {
            string[] parts = values.Split(',');
            
            int rssi;
            // int.TryParse follows the current culture. For "abc,3", RSSI becomes 99 and RXQUAL
            // becomes 3.
            this.RSSI = int.TryParse(parts[RSSI_INDEX], out rssi) ? rssi : UNKNOWN_VALUE;

            uint rxqual;
            // A negative reading such as "-1" fails the uint parse and becomes 99. If there is no
            // second field at all, for example an empty string, the index access throws instead.
            this.RXQUAL = uint.TryParse(parts[RXQUAL_INDEX], out rxqual) ? rxqual : UNKNOWN_VALUE;
        }

        public int RSSI { get; set; }
        public uint RXQUAL { get; set; }

        public override string GetString(bool includeHeader)
        {
            return string.Format(new CultureInfo("en-US"), "{0},{1},{2}", base.GetString(includeHeader),
                this.RSSI, this.RXQUAL);
        }
        public override List<object> GetObjectList(bool includeHeader)
        {
            return new List<object> 
            { 
                base.GetObjectList(includeHeader),
                this.RSSI,
                this.RXQUAL
            };
        }

        public override IMessage Clone()
        {
            return new SignalQualityMessage(this.Header.Clone(), this.RSSI, this.RXQUAL);
        }
    }
}
