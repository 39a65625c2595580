/*
 * Holds one delay-measurement cycle's statistics and converts them to and from a comma-separated
 * line. The statistics are count, average, spread, min/median/max, noise and signal levels,
 * channel indexes and levels, result and method. The text constructor reads the payload that
 * MessageFactory extracts after the type name, in the same field order GetString writes after the
 * base columns, so the two must change together. GetObjectList gives the same order as separate
 * values, and Clone rebuilds the message through the value constructor with a cloned header.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Welsaro.Components.Messages
{
    public class DelayCycleStatsMessage : Message
    {
        /// <summary>
        /// Parameters come in a different order from the text layout: source, output, record and
        /// input first, then cycle and count, then the delay and level figures with stdDev before
        /// min, max and median. Callers and Clone must pass arguments by this signature, not by
        /// column order.
        /// </summary>
        public DelayCycleStatsMessage(MessageHeader header, uint sourceChannelIndex, uint outputLevel,
            uint recordChannelIndex, uint inputLevel, uint cycleNumber, uint measurementCount, float averageDelayMS,
            float noiseFloor_dB, float signalLevel_dB, float stdDevDelay, float minDelay, float maxDelay, float medianDelay,
            DelayCycleResult result, DelayMeasurementMethod method)
            : base(header, MessageTypes.DELAY_CYCLE_STATS)
        {
            SourceChannelIndex = sourceChannelIndex;
            RecordChannelIndex = recordChannelIndex;
            CycleNumber = cycleNumber;
            MeasurementCount = measurementCount;
            OutputLevel = outputLevel;
            InputLevel = inputLevel;
            AverageDelayMS = averageDelayMS;
            NoiseFloorDB = noiseFloor_dB;
            SignalLevelDB = signalLevel_dB;
            MinDelay = minDelay;
            MaxDelay = maxDelay;
            MedianDelay = medianDelay;
            StdDevDelay = stdDevDelay;
            Result = result;
            MeasurementMethod = method;
        }

        public DelayCycleStatsMessage(MessageHeader header, string unparsedMessage)
            : base(header, MessageTypes.DELAY_CYCLE_STATS)
        {
            // Expects at least fifteen comma-separated fields. Fewer throw
            // IndexOutOfRangeException, and a field that does not parse as its type throws. The
            // floats are parsed with the current culture, which MessageFactory.CreateMessage sets
            // to en-US before calling here.
            var split = unparsedMessage.Split(',');

            CycleNumber = uint.Parse(split[0]);
            MeasurementCount = uint.Parse(split[1]);
            AverageDelayMS = float.Parse(split[2]);
            StdDevDelay = float.Parse(split[3]);
            MinDelay = float.Parse(split[4]);
            MedianDelay = float.Parse(split[5]);
            MaxDelay = float.Parse(split[6]);

            NoiseFloorDB = float.Parse(split[7]);
            SignalLevelDB = float.Parse(split[8]);

            SourceChannelIndex = uint.Parse(split[9]);
            OutputLevel = uint.Parse(split[10]);
            RecordChannelIndex = uint.Parse(split[11]);
            InputLevel = uint.Parse(split[12]);

            // Enum.Parse accepts the names that GetString writes with Enum.GetName, so a written
            // line reads back to the same values. An unrecognized name throws ArgumentException.
            Result = (DelayCycleResult)Enum.Parse(typeof(DelayCycleResult), split[13]);
            MeasurementMethod = (DelayMeasurementMethod)Enum.Parse(typeof(DelayMeasurementMethod), split[14]);
        }

        public uint SourceChannelIndex { get; private set; }
        public uint RecordChannelIndex { get; private set; }
        public uint CycleNumber { get; private set; }
        public uint MeasurementCount { get; private set; }
        public uint InputLevel { get; private set; }
        public uint OutputLevel { get; private set; }
        public float AverageDelayMS { get; private set; }
        public float NoiseFloorDB { get; private set; }
        public float SignalLevelDB { get; private set; }
        public float StdDevDelay { get; private set; }
        public float MinDelay { get; private set; }
        public float MaxDelay { get; private set; }
        public float MedianDelay { get; private set; }
        public DelayCycleResult Result { get; private set; }
        public DelayMeasurementMethod MeasurementMethod { get; private set; }

        public override string GetString(bool includeHeader)
        {
            // The seven float statistics are written with two decimals in en-US, so 12.3456
            // becomes "12.35" and 5 becomes "5.00". A line read back therefore keeps only two
            // decimal places. After the base text the columns are cycle, count, average, stdDev,
            // min, median, max, noise, signal, source, output, record, input, result, method.
            return string.Format(new CultureInfo("en-US"), "{0},{1},{2},{3:0.00},{4:0.00},{5:0.00},{6:0.00},{7:0.00},{8:0.00},{9:0.00},{10},{11},{12},{13},{14},{15}",
                base.GetString(includeHeader), CycleNumber, MeasurementCount, AverageDelayMS, StdDevDelay, MinDelay,
                MedianDelay, MaxDelay, NoiseFloorDB, SignalLevelDB, SourceChannelIndex, OutputLevel,
                RecordChannelIndex, InputLevel, Enum.GetName(typeof(DelayCycleResult), Result),
                Enum.GetName(typeof(DelayMeasurementMethod), MeasurementMethod));
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            var objectList = new List<object>();
            // The base values (header fields when requested, then the message type) are flattened
            // in first, so each field of this message is its own list item, in GetString's order.
            objectList.AddRange(base.GetObjectList(includeHeader));
            objectList.Add(CycleNumber);
            objectList.Add(MeasurementCount);
            objectList.Add(AverageDelayMS);
            objectList.Add(StdDevDelay);
            objectList.Add(MinDelay);
            objectList.Add(MedianDelay);
            objectList.Add(MaxDelay);
            objectList.Add(NoiseFloorDB);
            objectList.Add(SignalLevelDB);
            objectList.Add(SourceChannelIndex);
            objectList.Add(OutputLevel);
            objectList.Add(RecordChannelIndex);
            objectList.Add(InputLevel);
            objectList.Add(Result);
            objectList.Add(MeasurementMethod);
            return objectList;
        }

        public override IMessage Clone()
        {
            // The header is cloned, so changing the copy's header leaves this one untouched. The
            // remaining values are passed in the constructor's parameter order, not the text
            // order.
            return new DelayCycleStatsMessage(Header.Clone(), SourceChannelIndex, OutputLevel,
                RecordChannelIndex, InputLevel, CycleNumber, MeasurementCount, AverageDelayMS,
                NoiseFloorDB, SignalLevelDB, StdDevDelay, MinDelay, MaxDelay, MedianDelay, Result, MeasurementMethod);
        }

    }
}
