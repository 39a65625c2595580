/*
 * Carries one timestamped set of radio readings plus a latitude and longitude, all as nullable
 * values. Newtonsoft.Json maps them to JSON through the key names in the JsonProperty attributes.
 * There is no logic: values pass through the constructor or setters unchanged, and a key missing
 * from the JSON leaves its property null.
 */
using Newtonsoft.Json;
using System;

namespace TeldaRia.API.Client.Models
{
    public class UxRFDataResult
    {
        /// <summary>
        /// Initializes a new instance of the UxRFDataResult class.
        /// </summary>
        public UxRFDataResult() { }

        /// <summary>
        /// Initializes a new instance of the UxRFDataResult class.
        /// </summary>
        public UxRFDataResult(System.DateTime? timeStampUTC = default(System.DateTime?), double? gsMRxLevSub = default(double?), double? gsMRxQualSub = default(double?), double? gsMCI = default(double?), double? umtSRSCP = default(double?), double? umtSRSSI = default(double?), double? umtSEcNo = default(double?), double? umtSBLER = default(double?), double? cdmAEcIo = default(double?), double? cdmARxPower = default(double?), double? cdmAFER = default(double?), double? latitude = default(double?), double? longitude = default(double?))
        {
            // Every parameter defaults to null. For example, new UxRFDataResult(latitude: 1.5,
            // longitude: 2.5) sets only the position and leaves every radio reading null.
            TimeStampUTC = timeStampUTC;
            GsMRxLevSub = gsMRxLevSub;
            GsMRxQualSub = gsMRxQualSub;
            GsMCI = gsMCI;
            UmtSRSCP = umtSRSCP;
            UmtSRSSI = umtSRSSI;
            UmtSEcNo = umtSEcNo;
            UmtSBLER = umtSBLER;
            CdmAEcIo = cdmAEcIo;
            CdmARxPower = cdmARxPower;
            CdmAFER = cdmAFER;
            Latitude = latitude;
            Longitude = longitude;
        }

        [JsonProperty(PropertyName = "timeStampUTC")]
        public System.DateTime? TimeStampUTC { get; set; }

        /// <summary>
        /// These keys contain underscores, such as "gsM_RxLevSub", and so never match the C# names.
        /// The attribute is the only link between them. Without it, serialization would write
        /// "GsMRxLevSub" and reading the original key would leave the property null.
        /// </summary>
        [JsonProperty(PropertyName = "gsM_RxLevSub")]
        public double? GsMRxLevSub { get; set; }

        [JsonProperty(PropertyName = "gsM_RxQualSub")]
        public double? GsMRxQualSub { get; set; }

        [JsonProperty(PropertyName = "gsM_CI")]
        public double? GsMCI { get; set; }

        [JsonProperty(PropertyName = "umtS_RSCP")]
        public double? UmtSRSCP { get; set; }

        [JsonProperty(PropertyName = "umtS_RSSI")]
        public double? UmtSRSSI { get; set; }

        [JsonProperty(PropertyName = "umtS_EcNo")]
        public double? UmtSEcNo { get; set; }

        [JsonProperty(PropertyName = "umtS_BLER")]
        public double? UmtSBLER { get; set; }

        [JsonProperty(PropertyName = "cdmA_EcIo")]
        public double? CdmAEcIo { get; set; }

        [JsonProperty(PropertyName = "cdmA_RxPower")]
        public double? CdmARxPower { get; set; }

        [JsonProperty(PropertyName = "cdmA_FER")]
        public double? CdmAFER { get; set; }

        /// <summary>
        /// Latitude and Longitude are not range-checked, and either one can be null independently
        /// of the other.
        /// </summary>
        [JsonProperty(PropertyName = "latitude")]
        public double? Latitude { get; set; }

        [JsonProperty(PropertyName = "longitude")]
        public double? Longitude { get; set; }
    }
}
