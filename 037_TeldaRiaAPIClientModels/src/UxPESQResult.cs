/*
 * Carries one result record as nullable numbers, two timestamps and a text result, mapped to JSON
 * by Newtonsoft.Json through the key names in each JsonProperty attribute. The parameterless
 * constructor plus setters serve the serializer, and the second constructor lets code set any
 * subset of values by name. No value is computed or checked, so whatever the JSON holds, including
 * null, is what callers read.
 */
using Newtonsoft.Json;
using System;

namespace TeldaRia.API.Client.Models
{
    /// <summary>
    /// A mutable data holder with no validation or derived values. Its header fields, from
    /// ChannelNumber to TimeStamp, use the same keys and types as in UxPOLQAResult.
    /// </summary>
    public class UxPESQResult
    {
        /// <summary>
        /// Initializes a new instance of the UxPESQResult class.
        /// </summary>
        public UxPESQResult() { }

        /// <summary>
        /// Initializes a new instance of the UxPESQResult class.
        /// </summary>
        public UxPESQResult(int? channelNumber = default(int?), int? cycleNumber = default(int?), System.DateTime? timeStampUTC = default(System.DateTime?), int? transferDirection = default(int?), System.DateTime? timeStamp = default(System.DateTime?), double? rawPESQP862 = default(double?), double? pesQP862 = default(double?), double? pesq = default(double?), double? pesQLQ = default(double?), double? pesQIe = default(double?), double? refSpeechActivity = default(double?), double? degSpeechActivity = default(double?), double? model = default(double?), double? sampleRate = default(double?), double? symDisturbance = default(double?), double? asymDisturbance = default(double?), double? mappedScore = default(double?), double? refDC = default(double?), double? refASL = default(double?), double? refNoiseLevel = default(double?), double? refRMS = default(double?), double? degDC = default(double?), double? degASL = default(double?), double? degNoiseLevel = default(double?), double? degRMS = default(double?), double? insertionGain = default(double?), double? noiseGain = default(double?), double? meanDelay = default(double?), double? minDelay = default(double?), double? maxDelay = default(double?), double? stdDevDelay = default(double?), int? classification = default(int?), string mosResult = default(string))
        {
            // Each argument goes to its property unchanged, and all parameters default to null.
            // new UxPESQResult(pesq: 3.1, mosResult: "x") therefore yields an object with just
            // those two values set.
            ChannelNumber = channelNumber;
            CycleNumber = cycleNumber;
            TimeStampUTC = timeStampUTC;
            TransferDirection = transferDirection;
            TimeStamp = timeStamp;
            // RawPESQP862, PesQP862 and Pesq are three independent values. None is derived from
            // another here.
            RawPESQP862 = rawPESQP862;
            PesQP862 = pesQP862;
            Pesq = pesq;
            PesQLQ = pesQLQ;
            PesQIe = pesQIe;
            RefSpeechActivity = refSpeechActivity;
            DegSpeechActivity = degSpeechActivity;
            Model = model;
            SampleRate = sampleRate;
            SymDisturbance = symDisturbance;
            AsymDisturbance = asymDisturbance;
            MappedScore = mappedScore;
            RefDC = refDC;
            RefASL = refASL;
            RefNoiseLevel = refNoiseLevel;
            RefRMS = refRMS;
            DegDC = degDC;
            DegASL = degASL;
            DegNoiseLevel = degNoiseLevel;
            DegRMS = degRMS;
            InsertionGain = insertionGain;
            NoiseGain = noiseGain;
            MeanDelay = meanDelay;
            MinDelay = minDelay;
            MaxDelay = maxDelay;
            StdDevDelay = stdDevDelay;
            Classification = classification;
            MosResult = mosResult;
        }

        [JsonProperty(PropertyName = "channelNumber")]
        public int? ChannelNumber { get; set; }

        [JsonProperty(PropertyName = "cycleNumber")]
        public int? CycleNumber { get; set; }

        [JsonProperty(PropertyName = "timeStampUTC")]
        public System.DateTime? TimeStampUTC { get; set; }

        [JsonProperty(PropertyName = "transferDirection")]
        public int? TransferDirection { get; set; }

        [JsonProperty(PropertyName = "timeStamp")]
        public System.DateTime? TimeStamp { get; set; }

        /// <summary>
        /// Keys such as "rawPESQ_P862" contain underscores that the C# names lack, so the attribute
        /// is what lets the serializer find them. Changing the string changes the wire key.
        /// </summary>
        [JsonProperty(PropertyName = "rawPESQ_P862")]
        public double? RawPESQP862 { get; set; }

        [JsonProperty(PropertyName = "pesQ_P862")]
        public double? PesQP862 { get; set; }

        [JsonProperty(PropertyName = "pesq")]
        public double? Pesq { get; set; }

        [JsonProperty(PropertyName = "pesQ_LQ")]
        public double? PesQLQ { get; set; }

        [JsonProperty(PropertyName = "pesQ_Ie")]
        public double? PesQIe { get; set; }

        [JsonProperty(PropertyName = "refSpeechActivity")]
        public double? RefSpeechActivity { get; set; }

        [JsonProperty(PropertyName = "degSpeechActivity")]
        public double? DegSpeechActivity { get; set; }

        /// <summary>
        /// Model and SampleRate are typed double? here, whereas UxPOLQAResult keeps its sample rate
        /// as long?.
        /// </summary>
        [JsonProperty(PropertyName = "model")]
        public double? Model { get; set; }

        [JsonProperty(PropertyName = "sampleRate")]
        public double? SampleRate { get; set; }

        [JsonProperty(PropertyName = "symDisturbance")]
        public double? SymDisturbance { get; set; }

        [JsonProperty(PropertyName = "asymDisturbance")]
        public double? AsymDisturbance { get; set; }

        [JsonProperty(PropertyName = "mappedScore")]
        public double? MappedScore { get; set; }

        /// <summary>
        /// The Ref and Deg groups mirror each other field by field. Each value is stored as
        /// received, and no difference or ratio between them is computed in this class.
        /// </summary>
        [JsonProperty(PropertyName = "refDC")]
        public double? RefDC { get; set; }

        [JsonProperty(PropertyName = "refASL")]
        public double? RefASL { get; set; }

        [JsonProperty(PropertyName = "refNoiseLevel")]
        public double? RefNoiseLevel { get; set; }

        [JsonProperty(PropertyName = "refRMS")]
        public double? RefRMS { get; set; }

        [JsonProperty(PropertyName = "degDC")]
        public double? DegDC { get; set; }

        [JsonProperty(PropertyName = "degASL")]
        public double? DegASL { get; set; }

        [JsonProperty(PropertyName = "degNoiseLevel")]
        public double? DegNoiseLevel { get; set; }

        [JsonProperty(PropertyName = "degRMS")]
        public double? DegRMS { get; set; }

        [JsonProperty(PropertyName = "insertionGain")]
        public double? InsertionGain { get; set; }

        [JsonProperty(PropertyName = "noiseGain")]
        public double? NoiseGain { get; set; }

        /// <summary>
        /// The delay statistics are stored as received. Nothing checks that MinDelay is at most
        /// MeanDelay or that MeanDelay is at most MaxDelay.
        /// </summary>
        [JsonProperty(PropertyName = "meanDelay")]
        public double? MeanDelay { get; set; }

        [JsonProperty(PropertyName = "minDelay")]
        public double? MinDelay { get; set; }

        [JsonProperty(PropertyName = "maxDelay")]
        public double? MaxDelay { get; set; }

        [JsonProperty(PropertyName = "stdDevDelay")]
        public double? StdDevDelay { get; set; }

        /// <summary>
        /// Held as a raw integer. No enum or range restricts which codes are accepted.
        /// </summary>
        [JsonProperty(PropertyName = "classification")]
        public int? Classification { get; set; }

        /// <summary>
        /// Kept as text and not parsed or compared with any of the numeric scores above.
        /// </summary>
        [JsonProperty(PropertyName = "mosResult")]
        public string MosResult { get; set; }

    }
}
