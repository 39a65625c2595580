/*
 * Holds one cycle record that is read from or written to JSON through Newtonsoft.Json. Each
 * property is bound by its JsonProperty attribute to a camelCase JSON name. Both constructors
 * finish by calling CustomInit, so a partial implementation can adjust values after they are set.
 * Every member is nullable, so a field missing from the payload stays null rather than taking a
 * value-type default.
 */
using Microsoft.Rest;
using Newtonsoft.Json;
using System;
using Models = TeldaRia.API.Client.Models;

namespace TeldaRia.API.Client.Models
{
    public partial class CPCycle
    {
        /// <summary>
        /// Initializes a new instance of the CPCycle class.
        /// </summary>
        public CPCycle()
        {
          // Json.NET uses this public parameterless constructor and then fills the properties
          // through their setters, so anything CustomInit sets here is overwritten by any matching
          // field in the payload.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the CPCycle class.
        /// </summary>
        public CPCycle(bool? isExcluded = default(bool?), long? id = default(long?), int? cycleNumber = default(int?), string testDevice = default(string), string callID = default(string), string testDeviceLabel = default(string), int? channel = default(int?), System.DateTime? timeStampUTC = default(System.DateTime?), int? configAccessTime = default(int?), double? actualAccessTime = default(double?), int? configDuration = default(int?), double? actualDuration = default(double?), string callResult = default(string), string netTypeClientStart = default(string), string netTypeClientSetup = default(string), string netTypeClientEnd = default(string), int? lteRptsDuringCall = default(int?), int? otherRptsDuringCall = default(int?), string sessionInfo = default(string), string taskType = default(string))
        {
            // Every parameter defaults to null, so callers can name only the fields they have, and
            // the rest stay null.
            IsExcluded = isExcluded;
            Id = id;
            CycleNumber = cycleNumber;
            TestDevice = testDevice;
            CallID = callID;
            TestDeviceLabel = testDeviceLabel;
            Channel = channel;
            TimeStampUTC = timeStampUTC;
            ConfigAccessTime = configAccessTime;
            ActualAccessTime = actualAccessTime;
            ConfigDuration = configDuration;
            ActualDuration = actualDuration;
            CallResult = callResult;
            NetTypeClientStart = netTypeClientStart;
            NetTypeClientSetup = netTypeClientSetup;
            NetTypeClientEnd = netTypeClientEnd;
            LteRptsDuringCall = lteRptsDuringCall;
            OtherRptsDuringCall = otherRptsDuringCall;
            SessionInfo = sessionInfo;
            TaskType = taskType;
            // CustomInit runs after all the assignments, so values it sets take precedence over
            // the constructor arguments. As a partial method, the call compiles away when no part
            // of the class gives it a body.
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();


        /// <summary>
        /// The attribute fixes the JSON name, so renaming the C# property does not change the wire
        /// format.
        /// </summary>
        [JsonProperty(PropertyName = "isExcluded")]
        public bool? IsExcluded { get; set; }

        [JsonProperty(PropertyName = "id")]
        public long? Id { get; set; }

        [JsonProperty(PropertyName = "cycleNumber")]
        public int? CycleNumber { get; set; }

        [JsonProperty(PropertyName = "testDevice")]
        public string TestDevice { get; set; }

        [JsonProperty(PropertyName = "callID")]
        public string CallID { get; set; }

        [JsonProperty(PropertyName = "testDeviceLabel")]
        public string TestDeviceLabel { get; set; }

        [JsonProperty(PropertyName = "channel")]
        public int? Channel { get; set; }

        [JsonProperty(PropertyName = "timeStampUTC")]
        public System.DateTime? TimeStampUTC { get; set; }

        /// <summary>
        /// This is an int, while ActualAccessTime is a double. In a comparison such as 5 against
        /// 4.75, C# promotes the int to 5.0 and the result is 0.25.
        /// </summary>
        [JsonProperty(PropertyName = "configAccessTime")]
        public int? ConfigAccessTime { get; set; }

        [JsonProperty(PropertyName = "actualAccessTime")]
        public double? ActualAccessTime { get; set; }

        /// <summary>
        /// The same int-versus-double pairing applies to ConfigDuration and ActualDuration.
        /// </summary>
        [JsonProperty(PropertyName = "configDuration")]
        public int? ConfigDuration { get; set; }

        [JsonProperty(PropertyName = "actualDuration")]
        public double? ActualDuration { get; set; }

        [JsonProperty(PropertyName = "callResult")]
        public string CallResult { get; set; }

        [JsonProperty(PropertyName = "netTypeClientStart")]
        public string NetTypeClientStart { get; set; }

        [JsonProperty(PropertyName = "netTypeClientSetup")]
        public string NetTypeClientSetup { get; set; }

        [JsonProperty(PropertyName = "netTypeClientEnd")]
        public string NetTypeClientEnd { get; set; }

        /// <summary>
        /// These counts are nullable, so code that sums them must decide how to treat null. For
        /// example, null plus 3 on int? gives null, not 3.
        /// </summary>
        [JsonProperty(PropertyName = "lteRptsDuringCall")]
        public int? LteRptsDuringCall { get; set; }

        [JsonProperty(PropertyName = "otherRptsDuringCall")]
        public int? OtherRptsDuringCall { get; set; }

        [JsonProperty(PropertyName = "sessionInfo")]
        public string SessionInfo { get; set; }

        [JsonProperty(PropertyName = "taskType")]
        public string TaskType { get; set; }

    }
}
