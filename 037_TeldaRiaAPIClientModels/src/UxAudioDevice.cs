/*
 * Gathers per-channel figures for a Ux audio device: verification attempt, pass and fail counts
 * with a failure percentage, plus signal strength and battery readings. Each is a nullable value
 * mapped to a camelCase JSON field.
 */
namespace TeldaRia.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;

    public partial class UxAudioDevice
    {
        /// <summary>
        /// Initializes a new instance of the UxAudioDevice class.
        /// </summary>
        public UxAudioDevice() { }

        /// <summary>
        /// Initializes a new instance of the UxAudioDevice class.
        /// </summary>
        public UxAudioDevice(int? channelNumber = default(int?), int? verificationAttempts = default(int?), double? signalStrengthReport = default(double?), double? meanSignalStrength = default(double?), 
        int? batteryReports = default(int?), double? batteryLevel = default(double?), int? passedCount = default(int?), int? failedCount = default(int?), double? failedPercent = default(double?))
        {
            ChannelNumber = channelNumber;
            VerificationAttempts = verificationAttempts;
            SignalStrengthReport = signalStrengthReport;
            MeanSignalStrength = meanSignalStrength;
            BatteryReports = batteryReports;
            BatteryLevel = batteryLevel;
            PassedCount = passedCount;
            FailedCount = failedCount;
            FailedPercent = failedPercent;
        }

        [JsonProperty(PropertyName = "channelNumber")]
        public int? ChannelNumber { get; set; }

        [JsonProperty(PropertyName = "verificationAttempts")]
        public int? VerificationAttempts { get; set; }

        [JsonProperty(PropertyName = "signalStrengthReport")]
        public double? SignalStrengthReport { get; set; }

        /// <summary>
        /// A double, so a fractional mean such as 71.5 keeps its fraction.
        /// </summary>
        [JsonProperty(PropertyName = "meanSignalStrength")]
        public double? MeanSignalStrength { get; set; }

        /// <summary>
        /// An int count, whereas BatteryLevel is a double value, so the two fields are not on the
        /// same scale.
        /// </summary>
        [JsonProperty(PropertyName = "batteryReports")]
        public int? BatteryReports { get; set; }

        [JsonProperty(PropertyName = "batteryLevel")]
        public double? BatteryLevel { get; set; }

        [JsonProperty(PropertyName = "passedCount")]
        public int? PassedCount { get; set; }

        [JsonProperty(PropertyName = "failedCount")]
        public int? FailedCount { get; set; }

        /// <summary>
        /// Stored as given, not computed from FailedCount and VerificationAttempts, so it can
        /// disagree with them. To recompute it, 3 failed of 12 attempts gives 3 / 12 * 100 = 25,
        /// but this needs a double cast because 3 / 12 in int arithmetic is 0.
        /// </summary>
        [JsonProperty(PropertyName = "failedPercent")]
        public double? FailedPercent { get; set; }

    }
}
