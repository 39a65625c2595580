/*
 * Holds one summary row as it is read from or written to JSON. The parameterless constructor lets
 * the deserializer build an empty instance and fill each property by its attribute name, while the
 * full constructor sets every field at once for callers. Every number, id and timestamp is
 * nullable, so a field absent from the JSON stays null rather than turning into zero.
 */
namespace TeldaRia.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System;

    public partial class CpSummary
    {
        /// <summary>
        /// Initializes a new instance of the CpSummary class.
        /// </summary>
        public CpSummary() { }

        /// <summary>
        /// Initializes a new instance of the CpSummary class.
        /// </summary>
        public CpSummary(string callId = default(string), long? id = default(long?), string testDevice = default(string), string testDeviceLabel = default(string), int? channel = default(int?), 
        System.DateTime? timeStampUTC = default(System.DateTime?), int? totalAttempts = default(int?), double? meanSetupTime = default(double?), double? callDuration = default(double?),
        double? successfullInit = default(double?), double? failedInit = default(double?), double? successfullCalls = default(double?), int? droppedCalls = default(int?), int? rttmCount = default(int?), int? ipCount = default(int?))
        {
            CallId = callId;
            Id = id;
            TestDevice = testDevice;
            TestDeviceLabel = testDeviceLabel;
            Channel = channel;
            TimeStampUTC = timeStampUTC;
            TotalAttempts = totalAttempts;
            MeanSetupTime = meanSetupTime;
            CallDuration = callDuration;
            SuccessfullInit = successfullInit;
            FailedInit = failedInit;
            SuccessfullCalls = successfullCalls;
            DroppedCalls = droppedCalls;
            RttmCount = rttmCount;
            IpCount = ipCount;
        }

        /// <summary>
        /// Renaming the C# property leaves the wire name unchanged, while changing this string
        /// changes which JSON field fills the property.
        /// </summary>
        [JsonProperty(PropertyName = "callId")]
        public string CallId { get; set; }

        [JsonProperty(PropertyName = "id")]
        public long? Id { get; set; }

        [JsonProperty(PropertyName = "testDevice")]
        public string TestDevice { get; set; }

        [JsonProperty(PropertyName = "testDeviceLabel")]
        public string TestDeviceLabel { get; set; }

        [JsonProperty(PropertyName = "channel")]
        public int? Channel { get; set; }

        /// <summary>
        /// A JSON date string is parsed into this DateTime, and nothing here checks or converts its
        /// kind, so the UTC in the name is not enforced by the type.
        /// </summary>
        [JsonProperty(PropertyName = "timeStampUTC")]
        public System.DateTime? TimeStampUTC { get; set; }

        /// <summary>
        /// A missing totalAttempts stays null, which callers can tell apart from a reported 0.
        /// </summary>
        [JsonProperty(PropertyName = "totalAttempts")]
        public int? TotalAttempts { get; set; }

        [JsonProperty(PropertyName = "meanSetupTime")]
        public double? MeanSetupTime { get; set; }

        [JsonProperty(PropertyName = "callDuration")]
        public double? CallDuration { get; set; }

        /// <summary>
        /// Declared as double, unlike the integer droppedCalls count, so a fractional JSON value
        /// such as 2.5 is kept as is.
        /// </summary>
        [JsonProperty(PropertyName = "successfullInit")]
        public double? SuccessfullInit { get; set; }

        [JsonProperty(PropertyName = "failedInit")]
        public double? FailedInit { get; set; }

        [JsonProperty(PropertyName = "successfullCalls")]
        public double? SuccessfullCalls { get; set; }

        [JsonProperty(PropertyName = "droppedCalls")]
        public int? DroppedCalls { get; set; }

        [JsonProperty(PropertyName = "rttmCount")]
        public int? RttmCount { get; set; }

        [JsonProperty(PropertyName = "ipCount")]
        public int? IpCount { get; set; }

    }
}
