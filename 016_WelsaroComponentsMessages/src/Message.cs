/*
 * Base for every message: holds the header and type and produces the leading columns that derived
 * GetString and GetObjectList build on. Text output is the header columns (when requested), then
 * the type name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Welsaro.Components.Messages
{
    public abstract class Message : IMessage
    {
        /// <summary>
        /// Six header columns precede the type name, matching MessageHeader.PROPERTY_COUNT and the
        /// segment MessageFactory reads.
        /// </summary>
        public const int MESSAGE_TYPE_INDEX = 6;

        protected Message(MessageHeader header, MessageTypes messageType)
        {
            Header = header;
            MessageType = messageType;
        }

        public MessageTypes MessageType { get; private set; }
        public MessageHeader Header { get; set; }
        public string TypeName => Enum.GetName(typeof(MessageTypes), MessageType);

        public static string GetHeaders()
        {
            var sb = new StringBuilder();
            sb.Append(MessageHeader.GetHeaders());
            sb.Append(",MessageType");
            return sb.ToString();
        }

        public virtual string GetString(bool includeHeader)
        {
            var messageTypeString = Enum.GetName(typeof(MessageTypes), MessageType);
            // Header text comes from MessageHeader.ToString, which may replace a default date
            // first.
            return includeHeader ? string.Format(new CultureInfo("en-US"), "{0},{1}", Header, messageTypeString)
                                : string.Format(new CultureInfo("en-US"), "{0}", messageTypeString);
        }

        public virtual List<object> GetObjectList(bool includeHeader)
        {
            var objectList = new List<object>();
            if(includeHeader)
                objectList.AddRange(Header.GetObjectList());
            objectList.Add(MessageType);
            return objectList;
        }

        public abstract IMessage Clone();
    }
}
