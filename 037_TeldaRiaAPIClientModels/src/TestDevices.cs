/*
 * Describes one test device configuration on a channel as a JSON object. It covers make and model,
 * labels, hardware identifiers, an audio interface, a number to dial and a number dialing from, a
 * task type, three whole-number timing values, a scoring model, a sampling rate, an external
 * device, and reference and source file paths. The empty constructor serves the deserializer, and
 * the nineteen-argument constructor sets every property in one call.
 */
namespace TeldaRia.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;

    public partial class TestDevices
    {
        /// <summary>
        /// Initializes a new instance of the TestDevices class.
        /// </summary>
        public TestDevices() { }

        /// <summary>
        /// Initializes a new instance of the TestDevices class.
        /// </summary>
        public TestDevices(int? id = default(int?), int? channel = default(int?), string make = default(string), string model = default(string), string deviceLabels = default(string), 
        string hardwareID = default(string), string hardwareSN = default(string), string audioInterface = default(string), string numberToDial = default(string), string numberDialingFrom = default(string), 
        string taskType = default(string), int? accessTimeoutSeconds = default(int?), int? durationSeconds = default(int?), int? waitTimeSeconds = default(int?), string scoringModel = default(string), 
        string samplingRate = default(string), string externalDevice = default(string), string referenceFilePath = default(string), string sourceFilePath = default(string))
        {
            Id = id;
            Channel = channel;
            Make = make;
            Model = model;
            DeviceLabels = deviceLabels;
            HardwareID = hardwareID;
            HardwareSN = hardwareSN;
            AudioInterface = audioInterface;
            NumberToDial = numberToDial;
            NumberDialingFrom = numberDialingFrom;
            TaskType = taskType;
            AccessTimeoutSeconds = accessTimeoutSeconds;
            DurationSeconds = durationSeconds;
            WaitTimeSeconds = waitTimeSeconds;
            ScoringModel = scoringModel;
            SamplingRate = samplingRate;
            ExternalDevice = externalDevice;
            ReferenceFilePath = referenceFilePath;
            SourceFilePath = sourceFilePath;
        }

        [JsonProperty(PropertyName = "id")]
        public int? Id { get; set; }

        /// <summary>
        /// Nullable int, so a device row without a channel field deserializes with Channel null.
        /// </summary>
        [JsonProperty(PropertyName = "channel")]
        public int? Channel { get; set; }

        [JsonProperty(PropertyName = "make")]
        public string Make { get; set; }

        [JsonProperty(PropertyName = "model")]
        public string Model { get; set; }

        /// <summary>
        /// One string, not a list or map like the label dictionaries in other models, so any
        /// separator inside it is left for callers to interpret.
        /// </summary>
        [JsonProperty(PropertyName = "deviceLabels")]
        public string DeviceLabels { get; set; }

        [JsonProperty(PropertyName = "hardwareID")]
        public string HardwareID { get; set; }

        [JsonProperty(PropertyName = "hardwareSN")]
        public string HardwareSN { get; set; }

        [JsonProperty(PropertyName = "audioInterface")]
        public string AudioInterface { get; set; }

        /// <summary>
        /// Kept as a string, so leading zeros or a leading plus sign in the JSON survive unchanged.
        /// </summary>
        [JsonProperty(PropertyName = "numberToDial")]
        public string NumberToDial { get; set; }

        [JsonProperty(PropertyName = "numberDialingFrom")]
        public string NumberDialingFrom { get; set; }

        [JsonProperty(PropertyName = "taskType")]
        public string TaskType { get; set; }

        /// <summary>
        /// Whole numbers only, and an absent value stays null rather than 0, so callers must choose
        /// their own default.
        /// </summary>
        [JsonProperty(PropertyName = "accessTimeoutSeconds")]
        public int? AccessTimeoutSeconds { get; set; }

        [JsonProperty(PropertyName = "durationSeconds")]
        public int? DurationSeconds { get; set; }

        [JsonProperty(PropertyName = "waitTimeSeconds")]
        public int? WaitTimeSeconds { get; set; }

        [JsonProperty(PropertyName = "scoringModel")]
        public string ScoringModel { get; set; }

        /// <summary>
        /// A string rather than a number, so the value passes through as written with no unit or
        /// range check.
        /// </summary>
        [JsonProperty(PropertyName = "samplingRate")]
        public string SamplingRate { get; set; }

        [JsonProperty(PropertyName = "externalDevice")]
        public string ExternalDevice { get; set; }

        /// <summary>
        /// Paths are held as plain strings, and nothing here checks that they exist or joins or
        /// normalises them.
        /// </summary>
        [JsonProperty(PropertyName = "referenceFilePath")]
        public string ReferenceFilePath { get; set; }

        [JsonProperty(PropertyName = "sourceFilePath")]
        public string SourceFilePath { get; set; }

    }
}
