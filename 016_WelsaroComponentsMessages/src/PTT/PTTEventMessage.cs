/*
 * Holds an item ID, a PTTEvent, a sender address and a UTC timestamp as a PTT_EVENT message. The
 * text constructor reads these from comma-separated fields. When the timestamp is missing or
 * malformed it falls back to the header's DateTime. GetString writes the timestamp in the same
 * custom pattern the parser expects, so text written by this class can be parsed back to the
 * millisecond.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace Welsaro.Components.Messages.PTT
{
    public class PTTEventMessage : Message
    {
        public PTTEventMessage(MessageHeader header, uint itemID, PTTEvent eventType, string senderAddress, 
            DateTime timeStampUTC)
            : base(header, MessageTypes.PTT_EVENT)
        {
            this.ItemID = itemID;
            this.EventType = eventType;
            this.SenderAddress = senderAddress;
            this.TimeStampUTC = timeStampUTC;
        }

        public PTTEventMessage(MessageHeader header, string unparsedMessage)
            : base(header, MessageTypes.PTT_EVENT)
        {
            string[] parts = unparsedMessage.Split(',');
            this.ItemID = UInt32.Parse(parts[0]);
            this.EventType = (PTTEvent)Enum.Parse(typeof(PTTEvent), parts[1]);
            this.SenderAddress = parts[2];

            // Any exception from the date parse is caught, so a bad fourth field never stops the
            // message from being built.
            try
            {
                if (parts.Length >= 4)
                {
                    // The pattern puts a colon before the milliseconds, not a dot, so a standard
                    // round-trip or "G" formatted date in this field fails the exact match and
                    // falls back to the header time.
                    this.TimeStampUTC = DateTime.ParseExact(parts[3], "MM/dd/yyyy HH:mm:ss:fff", new CultureInfo("en-US"));
                }
                else
                {
                    // A three-field message has no timestamp of its own, so the header's time
                    // stands in.
                    this.TimeStampUTC = header.DateTime;
                }
            }
            catch
            {
                this.TimeStampUTC = header.DateTime;
            }
        }

        public uint ItemID { get; set; }
        public PTTEvent EventType { get; private set; }
        public string SenderAddress { get; private set; }
        public DateTime TimeStampUTC { get; private set; }

        public override string GetString(bool includeHeader)
        {
            // The {4:...} format repeats the parse pattern exactly, keeping milliseconds that the
            // default DateTime format would drop.
            return string.Format(new CultureInfo("en-US"), "{0},{1},{2},{3},{4:MM/dd/yyyy HH:mm:ss:fff}", 
                base.GetString(includeHeader), this.ItemID.ToString(), 
                Enum.GetName(typeof(PTTEvent), this.EventType), this.SenderAddress, this.TimeStampUTC);
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            return new List<object> 
            { 
                base.GetObjectList(includeHeader),
                this.ItemID,
                this.EventType,
                this.SenderAddress,
                this.TimeStampUTC
            };
        }

        public override IMessage Clone()
        {
            return new PTTEventMessage(this.Header.Clone(), this.ItemID, this.EventType, 
                this.SenderAddress, this.TimeStampUTC);
        }
    }
}
