namespace TeldaRia.API.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Defines the <see cref="VqSummary" />
    /// </summary>
    public class VqSummary
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="VqSummary"/> class.
        /// </summary>
        public VqSummary()
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="VqSummary"/> class.
        /// </summary>
        public VqSummary(string testDevice = default(string), string testDeviceLabel = default(string), int? channel = default(int?),
            double? uplinkMosTotalScore = default(double?), int? uplinkMosCount = default(int?), double? uplinkMosMax = default(double?),
            double? uplinkMosAvg = default(double?), double? uplinkMosMin = default(double?), double? uplinkMosStdDev = default(double?),
            double? uplinkInsertionGainAvg = default(double?), double? uplinkAttenuationAvg = default(double?),
            double? downlinkMosTotalScore = default(double?), int? downlinkMosCount = default(int?), double? downlinkMosMax = default(double?),
            double? downlinkMosAvg = default(double?), double? downlinkMosMin = default(double?), double? downlinkMosStdDev = default(double?),
            double? downlinkInsertionGainAvg = default(double?), double? downlinkAttenuationAvg = default(double?))
        {
            // Each uplink field has a downlink twin of the same type, and the two groups are
            // assigned in the same order. When adding a metric, add it to both groups so the shape
            // stays symmetric. This class does no arithmetic of its own: the average, minimum,
            // maximum and standard deviation arrive already computed, and nothing here checks that
            // they agree.
            this.TestDevice = testDevice;
            this.TestDeviceLabel = testDeviceLabel;
            // TestDevice, TestDeviceLabel and Channel identify which device and channel the
            // summary covers, using the same keys as VQCycleData.
            this.Channel = channel;
            // The total score and the count are carried separately, so a caller can recompute the
            // mean as total divided by count. For example, a total of 12.6 with a count of 3 gives
            // 4.2. When the count is 0 or null the division is undefined, so check the count
            // first.
            this.UplinkMosTotalScore = uplinkMosTotalScore;
            // The counts are ints while the scores are doubles. Keep that split if more fields are
            // added, so that a count is never read as a fractional value.
            this.UplinkMosCount = uplinkMosCount;
            this.UplinkMosMax = uplinkMosMax;
            this.UplinkMosAvg = uplinkMosAvg;
            this.UplinkMosMin = uplinkMosMin;
            this.UplinkMosStdDev = uplinkMosStdDev;
            this.UplinkInsertionGainAvg = uplinkInsertionGainAvg;
            this.UplinkAttenuationAvg = uplinkAttenuationAvg;
            this.DownlinkMosTotalScore = downlinkMosTotalScore;
            this.DownlinkMosCount = downlinkMosCount;
            this.DownlinkMosMax = downlinkMosMax;
            this.DownlinkMosAvg = downlinkMosAvg;
            this.DownlinkMosMin = downlinkMosMin;
            this.DownlinkMosStdDev = downlinkMosStdDev;
            this.DownlinkInsertionGainAvg = downlinkInsertionGainAvg;
            this.DownlinkAttenuationAvg = downlinkAttenuationAvg;
        }

        /// <summary>
        /// Gets or sets the TestDevice.
        /// </summary>
        [JsonProperty(PropertyName = "testDevice")]
        public string TestDevice { get; set; }

        /// <summary>
        /// Gets or sets the TestDeviceLabel.
        /// </summary>
        [JsonProperty(PropertyName = "testDeviceLabel")]
        public string TestDeviceLabel { get; set; }

        /// <summary>
        /// Gets or sets the Channel.
        /// </summary>
        [JsonProperty(PropertyName = "channel")]
        public int? Channel { get; set; }

        /// <summary>
        /// Gets or sets the UplinkMosTotalScore.
        /// </summary>
        [JsonProperty(PropertyName = "uplinkMosTotalScore")]
        public double? UplinkMosTotalScore { get; set; }

        /// <summary>
        /// Gets or sets the UplinkMosCount.
        /// </summary>
        [JsonProperty(PropertyName = "uplinkMosCount")]
        public int? UplinkMosCount { get; set; }

        /// <summary>
        /// Gets or sets the UplinkMosMax.
        /// </summary>
        [JsonProperty(PropertyName = "uplinkMosMax")]
        public double? UplinkMosMax { get; set; }

        /// <summary>
        /// Gets or sets the UplinkMosAvg.
        /// </summary>
        [JsonProperty(PropertyName = "uplinkMosAvg")]
        public double? UplinkMosAvg { get; set; }

        /// <summary>
        /// Gets or sets the UplinkMosMin.
        /// </summary>
        [JsonProperty(PropertyName = "uplinkMosMin")]
        public double? UplinkMosMin { get; set; }

        /// <summary>
        /// Gets or sets the UplinkMosStdDev.
        /// </summary>
        [JsonProperty(PropertyName = "uplinkMosStdDev")]
        public double? UplinkMosStdDev { get; set; }

        /// <summary>
        /// Gets or sets the UplinkInsertionGainAvg.
        /// </summary>
        [JsonProperty(PropertyName = "uplinkInsertionGainAvg")]
        public double? UplinkInsertionGainAvg { get; set; }

        /// <summary>
        /// Gets or sets the UplinkAttenuationAvg.
        /// </summary>
        [JsonProperty(PropertyName = "uplinkAttenuationAvg")]
        public double? UplinkAttenuationAvg { get; set; }

        /// <summary>
        /// Gets or sets the DownlinkMosTotalScore.
        /// </summary>
        [JsonProperty(PropertyName = "downlinkMosTotalScore")]
        public double? DownlinkMosTotalScore { get; set; }

        /// <summary>
        /// Gets or sets the DownlinkMosCount.
        /// </summary>
        [JsonProperty(PropertyName = "downlinkMosCount")]
        public int? DownlinkMosCount { get; set; }

        /// <summary>
        /// Gets or sets the DownlinkMosMax.
        /// </summary>
        [JsonProperty(PropertyName = "downlinkMosMax")]
        public double? DownlinkMosMax { get; set; }

        /// <summary>
        /// Gets or sets the DownlinkMosAvg.
        /// </summary>
        [JsonProperty(PropertyName = "downlinkMosAvg")]
        public double? DownlinkMosAvg { get; set; }

        /// <summary>
        /// Gets or sets the DownlinkMosMin.
        /// </summary>
        [JsonProperty(PropertyName = "downlinkMosMin")]
        public double? DownlinkMosMin { get; set; }

        /// <summary>
        /// Gets or sets the DownlinkMosStdDev.
        /// </summary>
        [JsonProperty(PropertyName = "downlinkMosStdDev")]
        public double? DownlinkMosStdDev { get; set; }

        /// <summary>
        /// Gets or sets the DownlinkInsertionGainAvg.
        /// </summary>
        [JsonProperty(PropertyName = "downlinkInsertionGainAvg")]
        public double? DownlinkInsertionGainAvg { get; set; }

        /// <summary>
        /// Gets or sets the DownlinkAttenuationAvg.
        /// </summary>
        [JsonProperty(PropertyName = "downlinkAttenuationAvg")]
        public double? DownlinkAttenuationAvg { get; set; }
    }
}
