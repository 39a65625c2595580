/*
 * Holds an item ID, free text and a UTC timestamp as a USER_EVENT_MESSAGE. The text constructor
 * reads the ID, the text and an optional date from comma-separated fields, using the header's time
 * when the date is absent or unreadable. All three properties stay settable after construction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace Welsaro.Components.Messages
{
    public class UserEventMessage : Message
    {
        public const string DELETED_STRING = "DELETED";

        public UserEventMessage(MessageHeader header, string message, uint itemID, DateTime timeStampUTC)
            : base(header, MessageTypes.USER_EVENT_MESSAGE)
        {
            this.Message = message;
            this.ItemID = itemID;
            this.TimeStampUTC = timeStampUTC;
        }

        public UserEventMessage(MessageHeader header, string unparsedMessage)
            : base(header, MessageTypes.USER_EVENT_MESSAGE)
        {
            string[] parts = unparsedMessage.Split(',');
            this.ItemID = UInt32.Parse(parts[0]);
            // Only the text up to the first comma is kept. In "7,hello, world", Message becomes
            // "hello" and " world" is then tried as the date, which fails and falls back to the
            // header time.
            this.Message = parts[1];

            // TryParse overwrites this initial value even when it fails, so the else branch is
            // what actually supplies the header time.
            DateTime parsedTime = this.Header.DateTime;
            if (parts.Length >= 3 && DateTime.TryParse(parts[2], new CultureInfo("en-US"), 
                DateTimeStyles.None, out parsedTime))
            {
                this.TimeStampUTC = parsedTime;
            }
            else
            {
                this.TimeStampUTC = this.Header.DateTime;
            }
        }

        public DateTime TimeStampUTC { get; set; }
        
        public string Message { get; set; }
        
        public uint ItemID { get; set; }

        public override string GetString(bool includeHeader)
        {
            // TimeStampUTC uses the default en-US pattern, which the TryParse above can read back,
            // but its milliseconds are dropped.
            return string.Format(new CultureInfo("en-US"), "{0},{1},{2},{3}",
                base.GetString(includeHeader), this.ItemID.ToString(), this.Message,
                this.TimeStampUTC);
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            return new List<object> 
            { 
                base.GetObjectList(includeHeader),
                this.ItemID,
                this.Message,
                this.TimeStampUTC
            };
        }

        public override IMessage Clone()
        {
            return new UserEventMessage(this.Header.Clone(), this.Message, this.ItemID, this.TimeStampUTC);
        }
    }
}
