/*
 * Holds an item ID and free text as a USER_NOTES_MESSAGE. The text constructor takes the ID from
 * the first comma-separated field and the note from the second. GetString writes them back in that
 * order after the base text, and the properties stay settable.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace Welsaro.Components.Messages
{
    public class UserNotesMessage : Message
    {
        public const string DELETED_STRING = "DELETED";

        public UserNotesMessage(MessageHeader header, string message, uint itemID)
            : base(header, MessageTypes.USER_NOTES_MESSAGE)
        {
            this.Message = message;
            this.ItemID = itemID;
        }

        public UserNotesMessage(MessageHeader header, string unparsedMessage)
            : base(header, MessageTypes.USER_NOTES_MESSAGE)
        {
            string[] parts = unparsedMessage.Split(',');
            this.ItemID = UInt32.Parse(parts[0]);
            // Fewer than two fields throws IndexOutOfRangeException. A note containing commas
            // keeps only its first segment, so "4,a,b" gives Message "a".
            this.Message = parts[1];
        }

        public string Message { get; set;}

        public uint ItemID { get; set; }

        public override string GetString(bool includeHeader)
        {
            return string.Format(new CultureInfo("en-US"), "{0},{1},{2}", 
                base.GetString(includeHeader), this.ItemID.ToString(), this.Message);
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            return new List<object> 
            { 
                base.GetObjectList(includeHeader),
                this.ItemID,
                this.Message
            };
        }

        public override IMessage Clone()
        {
            return new UserNotesMessage(this.Header.Clone(), this.Message, this.ItemID);
        }
    }
}
