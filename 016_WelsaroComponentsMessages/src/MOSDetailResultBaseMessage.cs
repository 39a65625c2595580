/*
 * Adds a wideband ratio to the result message as a ninth payload field, after the eight base
 * fields, and writes it last in both the comma-separated string and the object list.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Welsaro.Components.Messages
{
    public abstract class MOSDetailResultBaseMessage : MOSResultBaseMessage
    { 
        /// <summary>
        /// Payload fields read here; the concrete detail fields follow them.
        /// </summary>
        protected const int DETAIL_FIELD_COUNT = RESULT_FIELD_COUNT + 1;

        public double WidebandRatio { get; set; }

        public MOSDetailResultBaseMessage(MessageHeader header, MessageTypes messageType) : base(header, messageType) { }

        protected MOSDetailResultBaseMessage(MessageHeader header, MessageTypes messageType, string unparsedMessage)
            : base(header, messageType, unparsedMessage)
        {
            // Index RESULT_FIELD_COUNT (8) is the field right after classification. A missing or
            // non-numeric value throws.
            WidebandRatio = double.Parse(unparsedMessage.Split(',')[RESULT_FIELD_COUNT], MessageFactory.EnglishUnitedStates);
        }

        public override string GetString(bool includeHeader)
        {
            // The en-US culture writes a decimal point, which the English culture parse in the
            // constructor reads back.
            return string.Format(new CultureInfo("en-US"), "{0},{1}", base.GetString(includeHeader), WidebandRatio);
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            var list = base.GetObjectList(includeHeader);
            // Appending last keeps the list in the same order as the string.
            list.Add(WidebandRatio);
            return list;
        }
    }
}
