/*
 * Holds an item ID, a PTTEvent and a sender address as a PTT_ERROR message. The text constructor
 * reads them from the first three comma-separated fields, and GetString writes them back in the
 * same order with the event as its member name. Unlike Event and SenderAddress, ItemID can also be
 * changed after construction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace Welsaro.Components.Messages.PTT
{
    public class PTTErrorMessage : Message
    {
        public PTTErrorMessage(MessageHeader header, uint itemID, PTTEvent eventType, string senderAddress)
            : base(header, MessageTypes.PTT_ERROR)
        {
            this.ItemID = itemID;
            this.Event = eventType;
            this.SenderAddress = senderAddress;
        }

        public PTTErrorMessage(MessageHeader header, string unparsedMessage)
            : base(header, MessageTypes.PTT_ERROR)
        {
            // Fewer than three fields throws IndexOutOfRangeException. A sender address that
            // itself contains a comma is cut at that comma, because only parts[2] is kept.
            string[] parts = unparsedMessage.Split(',');
            this.ItemID = UInt32.Parse(parts[0]);
            // Enum.Parse throws on an unknown event name, so a bad second field stops
            // construction.
            this.Event = (PTTEvent)Enum.Parse(typeof(PTTEvent), parts[1]);
            this.SenderAddress = parts[2];
        }

        public uint ItemID { get; set; }
        public PTTEvent Event { get; private set; }
        public string SenderAddress { get; private set; }

        public override string GetString(bool includeHeader)
        {
            return string.Format(new CultureInfo("en-US"), "{0},{1},{2},{3}", 
                base.GetString(includeHeader), this.ItemID.ToString(), 
                Enum.GetName(typeof(PTTEvent), this.Event), this.SenderAddress);
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            return new List<object> 
            { 
                base.GetObjectList(includeHeader),
                this.ItemID,
                this.Event,
                this.SenderAddress
            };
        }

        public override IMessage Clone()
        {
            return new PTTErrorMessage(this.Header.Clone(), this.ItemID, this.Event, this.SenderAddress);
        }
    }
}
