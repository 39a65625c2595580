/*
 * Represents one delay measurement row exchanged as JSON. It pairs a source device and channel
 * with a record device and channel, and adds a cycle and measurement number, a delay value, a
 * result string and a session string. The deserializer uses the empty constructor and fills
 * properties by attribute name, while the full constructor lets callers set all fourteen at once.
 */
namespace TeldaRia.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System;

    public partial class DelayCycleData
    {
        /// <summary>
        /// Initializes a new instance of the DelayCycleData class.
        /// </summary>
        public DelayCycleData() { }

        /// <summary>
        /// Initializes a new instance of the DelayCycleData class.
        /// </summary>
        public DelayCycleData(int? id = default(int?), bool? isExcluded = default(bool?), System.DateTime? timeStampUTC = default(System.DateTime?), string sourceDeviceCode = default(string), 
        string sourceDeviceLabels = default(string), string recordDeviceCode = default(string), string recordDeviceLabels = default(string), int? cycleNumber = default(int?), int? measurement = default(int?), 
        int? sourceChannel = default(int?), int? recordChannel = default(int?), double? delayMS = default(double?), string result = default(string), string sessionInfo = default(string))
        {
            Id = id;
            IsExcluded = isExcluded;
            TimeStampUTC = timeStampUTC;
            SourceDeviceCode = sourceDeviceCode;
            SourceDeviceLabels = sourceDeviceLabels;
            RecordDeviceCode = recordDeviceCode;
            RecordDeviceLabels = recordDeviceLabels;
            CycleNumber = cycleNumber;
            Measurement = measurement;
            SourceChannel = sourceChannel;
            RecordChannel = recordChannel;
            DelayMS = delayMS;
            Result = result;
            SessionInfo = sessionInfo;
        }

        /// <summary>
        /// Typed int here, so a JSON id outside the Int32 range cannot be read into it and
        /// deserialization fails.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int? Id { get; set; }

        /// <summary>
        /// Nullable, so an absent isExcluded stays null and is neither included nor excluded until
        /// a caller decides how to treat it.
        /// </summary>
        [JsonProperty(PropertyName = "isExcluded")]
        public bool? IsExcluded { get; set; }

        [JsonProperty(PropertyName = "timeStampUTC")]
        public System.DateTime? TimeStampUTC { get; set; }

        [JsonProperty(PropertyName = "sourceDeviceCode")]
        public string SourceDeviceCode { get; set; }

        /// <summary>
        /// Held as one raw string, and nothing here splits it into separate labels.
        /// </summary>
        [JsonProperty(PropertyName = "sourceDeviceLabels")]
        public string SourceDeviceLabels { get; set; }

        [JsonProperty(PropertyName = "recordDeviceCode")]
        public string RecordDeviceCode { get; set; }

        [JsonProperty(PropertyName = "recordDeviceLabels")]
        public string RecordDeviceLabels { get; set; }

        [JsonProperty(PropertyName = "cycleNumber")]
        public int? CycleNumber { get; set; }

        [JsonProperty(PropertyName = "measurement")]
        public int? Measurement { get; set; }

        [JsonProperty(PropertyName = "sourceChannel")]
        public int? SourceChannel { get; set; }

        [JsonProperty(PropertyName = "recordChannel")]
        public int? RecordChannel { get; set; }

        /// <summary>
        /// Kept as a double, so fractional delays pass through without rounding.
        /// </summary>
        [JsonProperty(PropertyName = "delayMS")]
        public double? DelayMS { get; set; }

        [JsonProperty(PropertyName = "result")]
        public string Result { get; set; }

        /// <summary>
        /// A plain string, not the SessionInfo type, so its content passes through verbatim without
        /// being parsed.
        /// </summary>
        [JsonProperty(PropertyName = "sessionInfo")]
        public string SessionInfo { get; set; }

    }
}
