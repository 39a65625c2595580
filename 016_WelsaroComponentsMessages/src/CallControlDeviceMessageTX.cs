/*
 * Wraps a text message to send to a call control device. The stored text keeps its case, while
 * GetString and GetObjectList output it upper-cased.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace Welsaro.Components.Messages
{
    /// <summary>
    /// Represents a Window Message that is exchanged between the Test Manager
    /// and the Call Control Client
    /// </summary>
    public class CallControlDeviceMessageTX :
        Message
    {
        /// <summary>
        /// The outgoing device message
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// The text is stored as given, and its public setter lets it change after construction. A
        /// null value makes the ToUpper calls throw.
        /// </summary>
        public CallControlDeviceMessageTX(MessageHeader header, string message)
            : base(header, MessageTypes.CALL_CONTROL_DEVICE_TX)
        {
            this.Message = message;
        }

        public override string GetString(bool includeHeader)
        {
            // Upper-casing happens on every call, so later edits to Message show up in the output.
            return String.Format(CultureInfo.CreateSpecificCulture("en-US"),
                "{0},{1}", base.GetString(includeHeader), this.Message.ToUpper());
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            List<object> list = new List<object>();
            list.Add(base.GetObjectList(includeHeader));
            list.Add(this.Message.ToUpper());
            return list;
        }

        public override IMessage Clone()
        {
            // The clone gets the current Message in its original case.
            return new CallControlDeviceMessageTX(Header.Clone(), this.Message);
        }
    }
}
