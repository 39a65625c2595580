/*
 * Adds a wideband ratio after the common MOS result fields handled by the base class. The text
 * constructor, GetString and GetObjectList each process the base fields first and then the ratio,
 * so the ratio sits after the common fields in both directions. Concrete summary messages supply
 * the message type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Welsaro.Components.Messages
{
    public abstract class MOSSummaryResultBaseMessage : MOSResultBaseMessage
    {
        public double WidebandRatio { get; set; }

        /// <summary>
        /// The ratio starts at 0.0, and the common result fields are left to the base class.
        /// </summary>
        public MOSSummaryResultBaseMessage(MessageHeader header, MessageTypes messageType) : base(header, messageType)
        {
            WidebandRatio = 0.0;
        }

        protected MOSSummaryResultBaseMessage(MessageHeader header, MessageTypes messageType, uint cycle, DateTime timestamp,
            AudioTransferDirection direction, float score, float signalLevel, uint hardwareLevel, string fileName,
            AudioClassification classification, double widebandRatio) : base(header, messageType)
        {
            CycleNumber = cycle;
            TimeStampUTC = timestamp;
            TransferDirection = direction;
            Score = score;
            SignalLevel = signalLevel;
            HardwareAudioLevel = hardwareLevel;
            FileName = fileName;
            Classification = classification;
            WidebandRatio = widebandRatio;
        }

        /// <summary>
        /// The wideband ratio follows the common result fields.
        /// </summary>
        protected MOSSummaryResultBaseMessage(MessageHeader header, MessageTypes messageType, string unparsedMessage)
            : base(header, messageType, unparsedMessage)
        {
            // The ratio is the zero-based field at RESULT_FIELD_COUNT. It is parsed with en-US
            // explicitly, so it does not depend on the thread culture. A payload without that
            // field throws IndexOutOfRangeException.
            WidebandRatio = double.Parse(unparsedMessage.Split(',')[RESULT_FIELD_COUNT], MessageFactory.EnglishUnitedStates);
        }

        public override string GetString(bool includeHeader)
        {
            // Uses default double formatting with no fixed decimals, so 0.25 is written as "0.25".
            return string.Format(new CultureInfo("en-US"), "{0},{1}", base.GetString(includeHeader), WidebandRatio);
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            var list = base.GetObjectList(includeHeader);
            list.Add(WidebandRatio);
            return list;
        }
    }
}
