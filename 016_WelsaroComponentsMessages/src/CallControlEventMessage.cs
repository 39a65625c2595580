using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace Welsaro.Components.Messages
{
    /// <summary>
    /// A call-control event whose CallID is meaningful only when IsCallIDValid is true.
    /// </summary>
    public class CallControlEventMessage :
        Message
    {
        /// <summary>
        /// Indicates the type of this CallControlEvent
        /// </summary>
        public CallControlEventType EventType { get; private set; }

        /// <summary>
        /// An ID value that can be attached to this event
        /// </summary>
        public UInt32 CallID { get; private set; }

        /// <summary>
        /// Indicates if the CallID value should be used
        /// </summary>
        public bool IsCallIDValid { get; private set; }

        /// <summary>
        /// Creates a new instance of the Call Control Event Message
        /// </summary>
        /// <param name="header"></param>
        /// <param name="type"></param>
        public CallControlEventMessage(MessageHeader header, CallControlEventType type)
            : base(header, MessageTypes.CALL_CONTROL_EVENT)
        {
            EventType = type;
            // CallID stays at 0 when no id is given.
            IsCallIDValid = false;
        }

        /// <summary>
        /// Creates a new instance of the Call Control Event Message
        /// </summary>
        /// <param name="header"></param>
        /// <param name="type"></param>
        /// <param name="callID"></param>
        public CallControlEventMessage(MessageHeader header, CallControlEventType type, UInt32 callID)
            : base(header, MessageTypes.CALL_CONTROL_EVENT)
        {
            this.EventType = type;
            this.CallID = callID;

            IsCallIDValid = true;
        }

        /// <summary>
        /// Creates a new instance of this class by parsing the message body
        /// </summary>
        /// <param name="header"></param>
        /// <param name="unparsedMessage"></param>
        public CallControlEventMessage(MessageHeader header, string unparsedMessage)
            : base(header, MessageTypes.CALL_CONTROL_EVENT)
        {
            string[] split = unparsedMessage.Split(',');

            bool parsedbooly;
            // Fields are read last to first; a missing or unreadable valid flag becomes false
            // rather than throwing.
            if ((split.Length > 2) && bool.TryParse(split[2], out parsedbooly))
                IsCallIDValid = parsedbooly;
            else
                IsCallIDValid = false;

            uint parseduint;
            // A missing or non-numeric id becomes 0.
            if ((split.Length > 1) && uint.TryParse(split[1], out parseduint))
                CallID = parseduint;
            else
                CallID = 0;

            // Split always returns at least one element, so this check always passes; an unknown
            // or empty event name throws here.
            if(split.Length > 0)
                EventType = (CallControlEventType)Enum.Parse(typeof(CallControlEventType), split[0]);
        }

        public override string GetString(bool includeHeader)
        {
            string enumName = Enum.GetName(typeof(CallControlEventType), EventType);
            // The name is upper-cased, so it reads back only if the enum member names are already
            // upper case, because parsing is case-sensitive.
            enumName = enumName.ToUpper();

            return String.Format(CultureInfo.CreateSpecificCulture("en-US"),
                "{0},{1},{2},{3}", base.GetString(includeHeader), enumName, CallID, IsCallIDValid);
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            List<object> list = new List<object>();
            list.Add(base.GetObjectList(includeHeader));
            list.Add(EventType);
            list.Add(CallID);
            list.Add(IsCallIDValid);
            return list;
        }

        public override IMessage Clone()
        {
            // The three-argument constructor always sets IsCallIDValid true, so the flag is
            // copied from this instance afterwards.
            CallControlEventMessage clone = new CallControlEventMessage(Header.Clone(), EventType, CallID);
            clone.IsCallIDValid = IsCallIDValid;
            return clone;
        }
    }
}
