/*
 * Records one verification outcome for a channel as a JSON object: a timestamp, a Lat and Lon pair
 * of doubles, and the result as a string.
 */
namespace TeldaRia.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System;

    public partial class UxAudioVerificationResult
    {
        /// <summary>
        /// Initializes a new instance of the UxAudioVerificationResult class.
        /// </summary>
        public UxAudioVerificationResult() { }

        /// <summary>
        /// Initializes a new instance of the UxAudioVerificationResult class.
        /// </summary>
        public UxAudioVerificationResult(int? channelNumber = default(int?), System.DateTime? timeStampUTC = default(System.DateTime?), double? lat = default(double?), double? lon = default(double?), 
        string verificationResult = default(string))
        {
            ChannelNumber = channelNumber;
            TimeStampUTC = timeStampUTC;
            Lat = lat;
            Lon = lon;
            VerificationResult = verificationResult;
        }

        [JsonProperty(PropertyName = "channelNumber")]
        public int? ChannelNumber { get; set; }

        [JsonProperty(PropertyName = "timeStampUTC")]
        public System.DateTime? TimeStampUTC { get; set; }

        /// <summary>
        /// Lat and Lon are separately nullable, so one can be present without the other, and
        /// callers needing a position should check both.
        /// </summary>
        [JsonProperty(PropertyName = "lat")]
        public double? Lat { get; set; }

        [JsonProperty(PropertyName = "lon")]
        public double? Lon { get; set; }

        /// <summary>
        /// Free text rather than a bool or enum, so any value the service sends is accepted, and
        /// comparisons must match the exact string.
        /// </summary>
        [JsonProperty(PropertyName = "verificationResult")]
        public string VerificationResult { get; set; }

    }
}
