/*
 * Holds one IPVQ record as a JSON object. It carries a channel, a time, a cycle number, a
 * position, a result type with a score and an insertion gain, a bit rate, jitter and delay
 * statistics, packet percentages, and Bottom, Whisker and Offset values for jitter and delay.
 * Json.NET fills it through the empty constructor and the setters, matching keys by the attribute
 * strings, and leaves absent keys null. Much of its shape matches UxIPCP, but the two types share
 * no base, so a change to one does not reach the other.
 */
using Newtonsoft.Json;
using System;

namespace TeldaRia.API.Client.Models
{
    public class UxIPVQ
    {
        public UxIPVQ()
        {
        }

        /// <summary>
        /// Thirty-one optional parameters, all defaulting to null, are copied one to one. Passing
        /// them by name keeps the many adjacent doubles from being swapped silently by position.
        /// </summary>
        public UxIPVQ(int? channelNumber = default(int?), string taskType = default(string), int? channel = default(int?), DateTime? dateTime = default(DateTime?), int? cycleNumber = default(int?), double? gpsLatitude = default(double?), double? gpsLongitude = default(double?), string resultType = default(string), double? score = default(double?), double? insertionGain = default(double?), int? bps = default(int?), double? minJitter = default(double?), double? meanJitter = default(double?), double? maxJitter = default(double?), double? stdJitter = default(double?), double? minDelay = default(double?), double? meanDelay = default(double?), double? maxDelay = default(double?), double? stdDelay = default(double?), double? percentDiscardedPackets = default(double?), double? percentMissingPackets = default(double?), double? maxBurst = default(double?), double? jitterBottom = default(double?), double? jitterWhiskerPlus = default(double?), double? jitterWhiskerMinus = default(double?), double? jitterOffset = default(double?), double? delayBottom = default(double?), double? delayWhiskerPlus = default(double?), double? delayWhiskerMinus = default(double?), double? delayOffset = default(double?), double? percentOKPackets = default(double?))
        {
            ChannelNumber = channelNumber;
            TaskType = taskType;
            Channel = channel;
            DateTime = dateTime;
            CycleNumber = cycleNumber;
            GpsLatitude = gpsLatitude;
            GpsLongitude = gpsLongitude;
            ResultType = resultType;
            Score = score;
            InsertionGain = insertionGain;
            Bps = bps;
            MinJitter = minJitter;
            MeanJitter = meanJitter;
            MaxJitter = maxJitter;
            StdJitter = stdJitter;
            MinDelay = minDelay;
            MeanDelay = meanDelay;
            MaxDelay = maxDelay;
            StdDelay = stdDelay;
            PercentDiscardedPackets = percentDiscardedPackets;
            PercentMissingPackets = percentMissingPackets;
            MaxBurst = maxBurst;
            JitterBottom = jitterBottom;
            JitterWhiskerPlus = jitterWhiskerPlus;
            JitterWhiskerMinus = jitterWhiskerMinus;
            JitterOffset = jitterOffset;
            DelayBottom = delayBottom;
            DelayWhiskerPlus = delayWhiskerPlus;
            DelayWhiskerMinus = delayWhiskerMinus;
            DelayOffset = delayOffset;
            PercentOKPackets = percentOKPackets;
        }

        /// <summary>
        /// ChannelNumber and Channel bind to two separate keys, channelNumber and channel. Nothing
        /// here relates one to the other or checks them against each other.
        /// </summary>
        [JsonProperty(PropertyName = "channelNumber")]
        public int? ChannelNumber { get; set; }

        [JsonProperty(PropertyName = "taskType")]
        public string TaskType { get; set; }

        [JsonProperty(PropertyName = "channel")]
        public int? Channel { get; set; }

        /// <summary>
        /// As in UxIPCP, this property named DateTime hides System.DateTime in expressions inside
        /// this class. Any added code that needs System.DateTime members must qualify the type.
        /// </summary>
        [JsonProperty(PropertyName = "dateTime")]
        public DateTime? DateTime { get; set; }

        [JsonProperty(PropertyName = "cycleNumber")]
        public int? CycleNumber { get; set; }

        [JsonProperty(PropertyName = "gpsLatitude")]
        public double? GpsLatitude { get; set; }

        [JsonProperty(PropertyName = "gpsLongitude")]
        public double? GpsLongitude { get; set; }

        /// <summary>
        /// ResultType is free text, and Score and InsertionGain are doubles stored as received; no
        /// range or set of values is enforced.
        /// </summary>
        [JsonProperty(PropertyName = "resultType")]
        public string ResultType { get; set; }

        [JsonProperty(PropertyName = "score")]
        public double? Score { get; set; }

        [JsonProperty(PropertyName = "insertionGain")]
        public double? InsertionGain { get; set; }

        /// <summary>
        /// Bps is a whole number, while all the jitter and delay statistics below are doubles.
        /// </summary>
        [JsonProperty(PropertyName = "bps")]
        public int? Bps { get; set; }

        [JsonProperty(PropertyName = "minJitter")]
        public double? MinJitter { get; set; }

        [JsonProperty(PropertyName = "meanJitter")]
        public double? MeanJitter { get; set; }

        [JsonProperty(PropertyName = "maxJitter")]
        public double? MaxJitter { get; set; }

        [JsonProperty(PropertyName = "stdJitter")]
        public double? StdJitter { get; set; }

        [JsonProperty(PropertyName = "minDelay")]
        public double? MinDelay { get; set; }

        [JsonProperty(PropertyName = "meanDelay")]
        public double? MeanDelay { get; set; }

        [JsonProperty(PropertyName = "maxDelay")]
        public double? MaxDelay { get; set; }

        [JsonProperty(PropertyName = "stdDelay")]
        public double? StdDelay { get; set; }

        /// <summary>
        /// The three packet percentage fields are independent values. The class does not make them
        /// add up to any total or keep them within a range.
        /// </summary>
        [JsonProperty(PropertyName = "percentDiscardedPackets")]
        public double? PercentDiscardedPackets { get; set; }

        [JsonProperty(PropertyName = "percentMissingPackets")]
        public double? PercentMissingPackets { get; set; }

        [JsonProperty(PropertyName = "maxBurst")]
        public double? MaxBurst { get; set; }

        /// <summary>
        /// These jitter and delay shape values are carried as given and are not derived from the
        /// min, mean, max or standard deviation fields.
        /// </summary>
        [JsonProperty(PropertyName = "jitterBottom")]
        public double? JitterBottom { get; set; }

        [JsonProperty(PropertyName = "jitterWhiskerPlus")]
        public double? JitterWhiskerPlus { get; set; }

        [JsonProperty(PropertyName = "jitterWhiskerMinus")]
        public double? JitterWhiskerMinus { get; set; }

        [JsonProperty(PropertyName = "jitterOffset")]
        public double? JitterOffset { get; set; }

        [JsonProperty(PropertyName = "delayBottom")]
        public double? DelayBottom { get; set; }

        [JsonProperty(PropertyName = "delayWhiskerPlus")]
        public double? DelayWhiskerPlus { get; set; }

        [JsonProperty(PropertyName = "delayWhiskerMinus")]
        public double? DelayWhiskerMinus { get; set; }

        [JsonProperty(PropertyName = "delayOffset")]
        public double? DelayOffset { get; set; }

        [JsonProperty(PropertyName = "percentOKPackets")]
        public double? PercentOKPackets { get; set; }

    }
}
