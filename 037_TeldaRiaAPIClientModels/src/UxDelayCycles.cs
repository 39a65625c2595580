/*
 * Holds one delay measurement within a cycle as a JSON object: a time stamp, cycle and measurement
 * numbers, output and input levels, source and record channel indexes, method and result text, and
 * three double readings. Json.NET maps it by the attribute names through the empty constructor and
 * the setters, and leaves any absent key null.
 */
using Newtonsoft.Json;
using System;

namespace TeldaRia.API.Client.Models
{
    public class UxDelayCycles
    {
        public UxDelayCycles()
        {
        }

        /// <summary>
        /// Every parameter defaults to null and is copied straight across with no range checks, so
        /// a level or index may hold any int, or no value at all.
        /// </summary>
        public UxDelayCycles(DateTime? timeStampUTC = default(DateTime?), int? cycleNumber = default(int?), int? measurementNumber = default(int?), int? outputLevel = default(int?), int? inputLevel = default(int?), string result = default(string), string measurementMethod = default(string), int? sourceChannelIndex = default(int?), int? recordChannelIndex = default(int?), double? delayMS = default(double?), double? noiseFloorDB = default(double?), double? signalLevelDB = default(double?))
        {
            TimeStampUTC = timeStampUTC;
            CycleNumber = cycleNumber;
            MeasurementNumber = measurementNumber;
            OutputLevel = outputLevel;
            InputLevel = inputLevel;
            Result = result;
            MeasurementMethod = measurementMethod;
            SourceChannelIndex = sourceChannelIndex;
            RecordChannelIndex = recordChannelIndex;
            DelayMS = delayMS;
            NoiseFloorDB = noiseFloorDB;
            SignalLevelDB = signalLevelDB;
        }

        [JsonProperty(PropertyName = "timeStampUTC")]
        public DateTime? TimeStampUTC { get; set; }

        [JsonProperty(PropertyName = "cycleNumber")]
        public int? CycleNumber { get; set; }

        [JsonProperty(PropertyName = "measurementNumber")]
        public int? MeasurementNumber { get; set; }

        [JsonProperty(PropertyName = "outputLevel")]
        public int? OutputLevel { get; set; }

        [JsonProperty(PropertyName = "inputLevel")]
        public int? InputLevel { get; set; }

        /// <summary>
        /// Result and MeasurementMethod are free strings; this class enforces no set of allowed
        /// values.
        /// </summary>
        [JsonProperty(PropertyName = "result")]
        public string Result { get; set; }

        [JsonProperty(PropertyName = "measurementMethod")]
        public string MeasurementMethod { get; set; }

        [JsonProperty(PropertyName = "sourceChannelIndex")]
        public int? SourceChannelIndex { get; set; }

        [JsonProperty(PropertyName = "recordChannelIndex")]
        public int? RecordChannelIndex { get; set; }

        /// <summary>
        /// These doubles are stored as received; the class does no unit conversion or rounding.
        /// </summary>
        [JsonProperty(PropertyName = "delayMS")]
        public double? DelayMS { get; set; }

        [JsonProperty(PropertyName = "noiseFloorDB")]
        public double? NoiseFloorDB { get; set; }

        [JsonProperty(PropertyName = "signalLevelDB")]
        public double? SignalLevelDB { get; set; }

    }
}
