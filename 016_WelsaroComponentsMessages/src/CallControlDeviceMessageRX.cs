/*
 * Wraps a text message received from a call control device. The text is stored exactly as given,
 * but GetString and GetObjectList both output it upper-cased.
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
    public class CallControlDeviceMessageRX :
        Message
    {
        /// <summary>
        /// The incoming device message
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// The message is stored unchanged. A null message makes GetString and GetObjectList throw
        /// at ToUpper.
        /// </summary>
        public CallControlDeviceMessageRX(MessageHeader header, string message)
            : base(header, MessageTypes.CALL_CONTROL_DEVICE_RX)
        {
            this.Message = message;
        }

        public override string GetString(bool includeHeader)
        {
            // ToUpper uses the current culture's casing rules. The en-US provider affects only
            // String.Format.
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
            // The clone gets the stored text in its original case.
            return new CallControlDeviceMessageRX(Header.Clone(), this.Message);
        }
    }
}
