/*
 * Holds one call result row for a channel as a JSON object: identifiers, configured limits,
 * measured times, a position, and separate client and server time stamps. Json.NET fills it
 * through the empty constructor and the setters. It matches keys by the strings in the
 * JsonProperty attributes, so renaming a C# property leaves the wire format alone, but editing an
 * attribute string changes it. Every member is nullable, so a key missing from the JSON reads back
 * as null rather than zero.
 */
using Newtonsoft.Json;
using System;

namespace TeldaRia.API.Client.Models
{
    public class UxCPResult
    {
        public UxCPResult()
        {
        }

        /// <summary>
        /// All seventeen parameters are optional and default to null, so callers can name only the
        /// values they have. Each one is copied into the property of the same name without any
        /// check.
        /// </summary>
        public UxCPResult(string callID = default(string), int? channelNumber = default(int?), int? cycleNumber = default(int?), string taskType = default(string), DateTime? timeStampUTC = default(DateTime?), double? actualAccessTime = default(double?), double? actualDuration = default(double?), string callResultName = default(string), int? configuredAccessTimeout = default(int?), int? configuredDuration = default(int?), double? latitude = default(double?), double? longitude = default(double?), DateTime? clientStartTimeUTC = default(DateTime?), DateTime? clientEndTimeUTC = default(DateTime?), DateTime? serverStartTimeUTC = default(DateTime?), DateTime? serverEndTimeUTC = default(DateTime?), double? serverCallDuration = default(double?))
        {
            CallID = callID;
            ChannelNumber = channelNumber;
            CycleNumber = cycleNumber;
            TaskType = taskType;
            TimeStampUTC = timeStampUTC;
            ActualAccessTime = actualAccessTime;
            ActualDuration = actualDuration;
            CallResultName = callResultName;
            ConfiguredAccessTimeout = configuredAccessTimeout;
            ConfiguredDuration = configuredDuration;
            Latitude = latitude;
            Longitude = longitude;
            ClientStartTimeUTC = clientStartTimeUTC;
            ClientEndTimeUTC = clientEndTimeUTC;
            ServerStartTimeUTC = serverStartTimeUTC;
            ServerEndTimeUTC = serverEndTimeUTC;
            ServerCallDuration = serverCallDuration;
        }

        /// <summary>
        /// CallID is a string, so any identifier text is kept as is; no format is checked.
        /// </summary>
        [JsonProperty(PropertyName = "callID")]
        public string CallID { get; set; }

        [JsonProperty(PropertyName = "channelNumber")]
        public int? ChannelNumber { get; set; }

        [JsonProperty(PropertyName = "cycleNumber")]
        public int? CycleNumber { get; set; }

        [JsonProperty(PropertyName = "taskType")]
        public string TaskType { get; set; }

        [JsonProperty(PropertyName = "timeStampUTC")]
        public DateTime? TimeStampUTC { get; set; }

        [JsonProperty(PropertyName = "actualAccessTime")]
        public double? ActualAccessTime { get; set; }

        [JsonProperty(PropertyName = "actualDuration")]
        public double? ActualDuration { get; set; }

        [JsonProperty(PropertyName = "callResultName")]
        public string CallResultName { get; set; }

        /// <summary>
        /// The configured limits are whole numbers, while the measured access time and duration
        /// above are doubles, so comparing a measurement with its limit needs a conversion.
        /// </summary>
        [JsonProperty(PropertyName = "configuredAccessTimeout")]
        public int? ConfiguredAccessTimeout { get; set; }

        [JsonProperty(PropertyName = "configuredDuration")]
        public int? ConfiguredDuration { get; set; }

        [JsonProperty(PropertyName = "latitude")]
        public double? Latitude { get; set; }

        [JsonProperty(PropertyName = "longitude")]
        public double? Longitude { get; set; }

        /// <summary>
        /// Nothing in this class converts or checks DateTime kinds; the UTC in these names holds
        /// only if the assigned or parsed values are already UTC.
        /// </summary>
        [JsonProperty(PropertyName = "clientStartTimeUTC")]
        public DateTime? ClientStartTimeUTC { get; set; }

        [JsonProperty(PropertyName = "clientEndTimeUTC")]
        public DateTime? ClientEndTimeUTC { get; set; }

        [JsonProperty(PropertyName = "serverStartTimeUTC")]
        public DateTime? ServerStartTimeUTC { get; set; }

        [JsonProperty(PropertyName = "serverEndTimeUTC")]
        public DateTime? ServerEndTimeUTC { get; set; }

        [JsonProperty(PropertyName = "serverCallDuration")]
        public double? ServerCallDuration { get; set; }

    }
}
