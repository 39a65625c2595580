/*
 * Holds a single delay measurement and converts it to and from a comma-separated line: cycle and
 * measurement numbers, the delay, and the source and record channel indexes with their levels.
 * After the base columns GetString writes cycle, measurement, delay, source, output level, record
 * and input level. The text constructor reads the payload in that same order, so both must change
 * together.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Welsaro.Components.Messages
{
    public class DelayResultMessage : Message
    {
        /// <summary>
        /// The argument order here (source, output, record, input, cycle, measurement, delay)
        /// differs from the text order, and Clone relies on this signature.
        /// </summary>
        public DelayResultMessage(MessageHeader header, uint sourceChannelIndex, uint outputLevel,
            uint recordChannelIndex, uint inputLevel, uint cycleNumber, uint measurementNumber, float delayMS)
            : base(header, MessageTypes.DELAY_RESULT)
        {
            SourceChannelIndex = sourceChannelIndex;
            RecordChannelIndex = recordChannelIndex;
            CycleNumber = cycleNumber;
            MeasurementNumber = measurementNumber;
            DelayMS = delayMS;
            OutputLevel = outputLevel;
            InputLevel = inputLevel;
        }

        public DelayResultMessage(MessageHeader header, string unparsedMessage)
            : base(header, MessageTypes.DELAY_RESULT)
        {
            // Needs at least seven fields; fewer throw IndexOutOfRangeException, and a non-numeric
            // field throws on parse. DelayMS is parsed with the current culture, which
            // MessageFactory sets to en-US beforehand.
            var split = unparsedMessage.Split(',');

            CycleNumber = uint.Parse(split[0]);
            MeasurementNumber = uint.Parse(split[1]);
            DelayMS = float.Parse(split[2]);

            SourceChannelIndex = uint.Parse(split[3]);
            OutputLevel = uint.Parse(split[4]);
            RecordChannelIndex = uint.Parse(split[5]);
            InputLevel = uint.Parse(split[6]);
        }

        public uint SourceChannelIndex { get; private set; }
        public uint RecordChannelIndex { get; private set; }
        public uint CycleNumber { get; private set; }
        public uint MeasurementNumber { get; private set; }
        public float DelayMS { get; private set; }
        public uint InputLevel { get; private set; }
        public uint OutputLevel { get; private set; }


        public override string GetString(bool includeHeader)
        {
            // DelayMS is written with two decimals, so 41.987 becomes "41.99" and a round trip
            // keeps only that precision.
            return string.Format(new CultureInfo("en-US"), "{0},{1},{2},{3:0.00},{4},{5},{6},{7}",
                base.GetString(includeHeader), CycleNumber, MeasurementNumber, DelayMS,
                SourceChannelIndex, OutputLevel, RecordChannelIndex, InputLevel);
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            var objectList = new List<object>();
            // The base values are flattened in first, then each field follows as its own item in
            // GetString's order.
            objectList.AddRange(base.GetObjectList(includeHeader));
            objectList.Add(CycleNumber);
            objectList.Add(MeasurementNumber);
            objectList.Add(DelayMS);
            objectList.Add(SourceChannelIndex);
            objectList.Add(OutputLevel);
            objectList.Add(RecordChannelIndex);
            objectList.Add(InputLevel);
            return objectList;
        }

        public override IMessage Clone()
        {
            return new DelayResultMessage(Header.Clone(), SourceChannelIndex, OutputLevel,
                RecordChannelIndex, InputLevel, CycleNumber, MeasurementNumber, DelayMS);
        }

    }
}
