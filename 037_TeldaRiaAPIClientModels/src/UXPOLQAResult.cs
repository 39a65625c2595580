/*
 * Carries one result record as a flat set of nullable values that Newtonsoft.Json reads from and
 * writes to JSON, using the key named in each JsonProperty attribute. The type holds no logic. The
 * serializer can build it through the parameterless constructor and the public setters, while code
 * can fill it in one call with named arguments to the second constructor. Every member is
 * nullable, so a key missing from the JSON leaves its property null rather than zero. Readers must
 * therefore check HasValue before using any number.
 */
using Newtonsoft.Json;
using System;

namespace TeldaRia.API.Client.Models
{
    /// <summary>
    /// A mutable data holder with no validation. Any value the JSON or a caller supplies is stored
    /// as is, with no range limits and no cross-checks between properties.
    /// </summary>
    public class UxPOLQAResult
    {
        /// <summary>
        /// Initializes a new instance of the UxPOLQAResult class.
        /// </summary>
        public UxPOLQAResult() { }

        /// <summary>
        /// Initializes a new instance of the UxPOLQAResult class.
        /// </summary>
        public UxPOLQAResult(int? channelNumber = default(int?), int? cycleNumber = default(int?), System.DateTime? timeStampUTC = default(System.DateTime?), int? transferDirection = default(int?), System.DateTime? timeStamp = default(System.DateTime?), double? version = default(double?), double? ituVersion = default(double?), long? mode = default(long?), long? sampleRateHz = default(long?), double? moslqo = default(double?), double? minDelayMs = default(double?), double? maxDelayMS = default(double?), double? avgDelayMS = default(double?), double? g107Rating = default(double?), double? estSampleRate = default(double?), int? resamplingApplied = default(int?), double? attenuationdB = default(double?), double? refPitchHz = default(double?), double? refLeveldBov = default(double?), double? refP65ActiveSpeechLeveldB = default(double?), double? refP56PauseLeveldB = default(double?), double? refSnrdB = default(double?), double? refActiveSpeechRatio = default(double?), double? degPitchHz = default(double?), double? degLeveldBov = default(double?), double? degP65ActiveSpeechLeveldB = default(double?), double? degP56PauseLeveldB = default(double?), double? degSnrdB = default(double?), double? degActiveSpeechRatio = default(double?), string mosResult = default(string))
        {
            // Each argument is copied to its property unchanged. Every parameter defaults to null,
            // so new UxPOLQAResult(channelNumber: 1, moslqo: 3.2) gives an object with only those
            // two values set. A call with no arguments binds to the parameterless constructor
            // instead and also leaves everything null.
            ChannelNumber = channelNumber;
            CycleNumber = cycleNumber;
            TimeStampUTC = timeStampUTC;
            TransferDirection = transferDirection;
            TimeStamp = timeStamp;
            Version = version;
            ItuVersion = ituVersion;
            Mode = mode;
            SampleRateHz = sampleRateHz;
            Moslqo = moslqo;
            MinDelayMs = minDelayMs;
            MaxDelayMS = maxDelayMS;
            AvgDelayMS = avgDelayMS;
            G107Rating = g107Rating;
            EstSampleRate = estSampleRate;
            ResamplingApplied = resamplingApplied;
            AttenuationdB = attenuationdB;
            RefPitchHz = refPitchHz;
            RefLeveldBov = refLeveldBov;
            RefP65ActiveSpeechLeveldB = refP65ActiveSpeechLeveldB;
            RefP56PauseLeveldB = refP56PauseLeveldB;
            RefSnrdB = refSnrdB;
            RefActiveSpeechRatio = refActiveSpeechRatio;
            DegPitchHz = degPitchHz;
            DegLeveldBov = degLeveldBov;
            DegP65ActiveSpeechLeveldB = degP65ActiveSpeechLeveldB;
            DegP56PauseLeveldB = degP56PauseLeveldB;
            DegSnrdB = degSnrdB;
            DegActiveSpeechRatio = degActiveSpeechRatio;
            MosResult = mosResult;
        }

        /// <summary>
        /// The attribute string, not the C# name, is the JSON key. Renaming a property leaves the
        /// wire format alone, but editing the string changes it.
        /// </summary>
        [JsonProperty(PropertyName = "channelNumber")]
        public int? ChannelNumber { get; set; }

        [JsonProperty(PropertyName = "cycleNumber")]
        public int? CycleNumber { get; set; }

        /// <summary>
        /// TimeStampUTC and TimeStamp are two separate values; nothing here converts one into the
        /// other or keeps them in step.
        /// </summary>
        [JsonProperty(PropertyName = "timeStampUTC")]
        public System.DateTime? TimeStampUTC { get; set; }

        [JsonProperty(PropertyName = "transferDirection")]
        public int? TransferDirection { get; set; }

        [JsonProperty(PropertyName = "timeStamp")]
        public System.DateTime? TimeStamp { get; set; }

        [JsonProperty(PropertyName = "version")]
        public double? Version { get; set; }

        [JsonProperty(PropertyName = "ituVersion")]
        public double? ItuVersion { get; set; }

        /// <summary>
        /// Mode and SampleRateHz are long?, while EstSampleRate below is double?, so only the
        /// estimate can hold a fractional rate.
        /// </summary>
        [JsonProperty(PropertyName = "mode")]
        public long? Mode { get; set; }

        [JsonProperty(PropertyName = "sampleRateHz")]
        public long? SampleRateHz { get; set; }

        [JsonProperty(PropertyName = "moslqo")]
        public double? Moslqo { get; set; }

        [JsonProperty(PropertyName = "minDelayMs")]
        public double? MinDelayMs { get; set; }

        /// <summary>
        /// The key casing differs between "minDelayMs" and "maxDelayMS"/"avgDelayMS". Serialization
        /// writes each key exactly as spelled here.
        /// </summary>
        [JsonProperty(PropertyName = "maxDelayMS")]
        public double? MaxDelayMS { get; set; }

        [JsonProperty(PropertyName = "avgDelayMS")]
        public double? AvgDelayMS { get; set; }

        [JsonProperty(PropertyName = "g107Rating")]
        public double? G107Rating { get; set; }

        [JsonProperty(PropertyName = "estSampleRate")]
        public double? EstSampleRate { get; set; }

        /// <summary>
        /// Stored as an integer, not a bool, so the class does not limit it to 0 or 1.
        /// </summary>
        [JsonProperty(PropertyName = "resamplingApplied")]
        public int? ResamplingApplied { get; set; }

        [JsonProperty(PropertyName = "attenuationdB")]
        public double? AttenuationdB { get; set; }

        /// <summary>
        /// The Ref and Deg properties form parallel groups with matching suffixes. Each is stored
        /// on its own, and nothing computes one side from the other.
        /// </summary>
        [JsonProperty(PropertyName = "refPitchHz")]
        public double? RefPitchHz { get; set; }

        [JsonProperty(PropertyName = "refLeveldBov")]
        public double? RefLeveldBov { get; set; }

        [JsonProperty(PropertyName = "refP65ActiveSpeechLeveldB")]
        public double? RefP65ActiveSpeechLeveldB { get; set; }

        [JsonProperty(PropertyName = "refP56PauseLeveldB")]
        public double? RefP56PauseLeveldB { get; set; }

        [JsonProperty(PropertyName = "refSnrdB")]
        public double? RefSnrdB { get; set; }

        [JsonProperty(PropertyName = "refActiveSpeechRatio")]
        public double? RefActiveSpeechRatio { get; set; }

        [JsonProperty(PropertyName = "degPitchHz")]
        public double? DegPitchHz { get; set; }

        [JsonProperty(PropertyName = "degLeveldBov")]
        public double? DegLeveldBov { get; set; }

        [JsonProperty(PropertyName = "degP65ActiveSpeechLeveldB")]
        public double? DegP65ActiveSpeechLeveldB { get; set; }

        [JsonProperty(PropertyName = "degP56PauseLeveldB")]
        public double? DegP56PauseLeveldB { get; set; }

        [JsonProperty(PropertyName = "degSnrdB")]
        public double? DegSnrdB { get; set; }

        [JsonProperty(PropertyName = "degActiveSpeechRatio")]
        public double? DegActiveSpeechRatio { get; set; }

        /// <summary>
        /// Kept as text and not parsed. It is not linked to the numeric Moslqo value.
        /// </summary>
        [JsonProperty(PropertyName = "mosResult")]
        public string MosResult { get; set; }

    }
     
}
