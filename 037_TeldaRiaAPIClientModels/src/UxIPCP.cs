/*
 * Holds one IPCP record for a channel as a JSON object. It carries a call id, a time, a position,
 * an integer result, access and duration figures, a bit rate, jitter and delay statistics, packet
 * counts and two configured limits. Json.NET builds it through the empty constructor and the
 * setters, matching keys by the attribute strings, so those strings define the wire format. All
 * members are nullable, and a missing key stays null. With default serializer settings a null
 * property is written out as a JSON null. The class only holds data and computes none of its
 * statistics.
 */
using Newtonsoft.Json;
using System;

namespace TeldaRia.API.Client.Models
{
    public class UxIPCP
    {
        public UxIPCP()
        {
        }

        /// <summary>
        /// All thirty-one parameters default to null and are assigned to the matching properties.
        /// Passing arguments by name keeps the many adjacent doubles from being swapped by
        /// position.
        /// </summary>
        public UxIPCP(int? channelNumber = default(int?), string taskType = default(string), DateTime? dateTime = default(DateTime?), int? callId = default(int?), double? gpsLatitude = default(double?), double? gpsLongitude = default(double?), int? result = default(int?), double? accessTime = default(double?), double? actualDuration = default(double?), int? bps = default(int?), double? minJitter = default(double?), double? meanJitter = default(double?), double? maxJitter = default(double?), double? stdJitter = default(double?), double? minDelay = default(double?), double? meanDelay = default(double?), double? maxDelay = default(double?), double? stdDelay = default(double?), int? numDiscardedPackets = default(int?), int? numMissingPackets = default(int?), double? maxBurst = default(double?), double? jitterBottom = default(double?), double? jitterWhiskerPlus = default(double?), double? jitterWhiskerMinus = default(double?), double? jitterOffset = default(double?), double? delayBottom = default(double?), double? delayWhiskerPlus = default(double?), double? delayWhiskerMinus = default(double?), double? delayOffset = default(double?), int? accessTimeout = default(int?), int? expectedDuration = default(int?))
        {
            ChannelNumber = channelNumber;
            TaskType = taskType;
            DateTime = dateTime;
            CallId = callId;
            GpsLatitude = gpsLatitude;
            GpsLongitude = gpsLongitude;
            Result = result;
            AccessTime = accessTime;
            ActualDuration = actualDuration;
            Bps = bps;
            MinJitter = minJitter;
            MeanJitter = meanJitter;
            MaxJitter = maxJitter;
            StdJitter = stdJitter;
            MinDelay = minDelay;
            MeanDelay = meanDelay;
            MaxDelay = maxDelay;
            StdDelay = stdDelay;
            NumDiscardedPackets = numDiscardedPackets;
            NumMissingPackets = numMissingPackets;
            MaxBurst = maxBurst;
            JitterBottom = jitterBottom;
            JitterWhiskerPlus = jitterWhiskerPlus;
            JitterWhiskerMinus = jitterWhiskerMinus;
            JitterOffset = jitterOffset;
            DelayBottom = delayBottom;
            DelayWhiskerPlus = delayWhiskerPlus;
            DelayWhiskerMinus = delayWhiskerMinus;
            DelayOffset = delayOffset;
            AccessTimeout = accessTimeout;
            ExpectedDuration = expectedDuration;
        }

        [JsonProperty(PropertyName = "channelNumber")]
        public int? ChannelNumber { get; set; }

        [JsonProperty(PropertyName = "taskType")]
        public string TaskType { get; set; }

        /// <summary>
        /// This property is named DateTime but has type DateTime?. Inside this class, an expression
        /// such as DateTime.UtcNow therefore binds to the property, not to System.DateTime, so
        /// added code needs the full System.DateTime name.
        /// </summary>
        [JsonProperty(PropertyName = "dateTime")]
        public DateTime? DateTime { get; set; }

        /// <summary>
        /// CallId and Result are typed int? here, whereas UxCPResult keeps its call id and result
        /// name as strings. Moving values between the two types needs a conversion.
        /// </summary>
        [JsonProperty(PropertyName = "callId")]
        public int? CallId { get; set; }

        [JsonProperty(PropertyName = "gpsLatitude")]
        public double? GpsLatitude { get; set; }

        [JsonProperty(PropertyName = "gpsLongitude")]
        public double? GpsLongitude { get; set; }

        [JsonProperty(PropertyName = "result")]
        public int? Result { get; set; }

        [JsonProperty(PropertyName = "accessTime")]
        public double? AccessTime { get; set; }

        [JsonProperty(PropertyName = "actualDuration")]
        public double? ActualDuration { get; set; }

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
        /// Discarded and missing packets are whole-number counts here, whereas UxIPVQ has double
        /// fields named PercentDiscardedPackets and PercentMissingPackets in their place.
        /// </summary>
        [JsonProperty(PropertyName = "numDiscardedPackets")]
        public int? NumDiscardedPackets { get; set; }

        [JsonProperty(PropertyName = "numMissingPackets")]
        public int? NumMissingPackets { get; set; }

        [JsonProperty(PropertyName = "maxBurst")]
        public double? MaxBurst { get; set; }

        /// <summary>
        /// The Bottom, WhiskerPlus, WhiskerMinus and Offset values for jitter and delay are stored
        /// as given. Nothing here derives them from the min, mean, max or standard deviation
        /// fields, or checks that they agree with those fields.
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

        /// <summary>
        /// AccessTimeout and ExpectedDuration are ints, while AccessTime and ActualDuration are
        /// doubles, so comparing a measured value with its limit widens the int.
        /// </summary>
        [JsonProperty(PropertyName = "accessTimeout")]
        public int? AccessTimeout { get; set; }

        [JsonProperty(PropertyName = "expectedDuration")]
        public int? ExpectedDuration { get; set; }

    }
}
