/*
 * Holds one channel's start and end times as a JSON object; the attributes fix the key names, and
 * every value is nullable, so a missing key reads back as null.
 */
using Newtonsoft.Json;
using System;

namespace TeldaRia.API.Client.Models
{
    public class UxCDRResult
    {
        public UxCDRResult()
        {
        }

        /// <summary>
        /// Any argument that is left out stays null, the same as with the empty constructor.
        /// </summary>
        public UxCDRResult(int? channelNumber = default(int?), DateTime? startTimeUTC = default(DateTime?), DateTime? endTimeUTC = default(DateTime?))
        {
            ChannelNumber = channelNumber;
            StartTimeUTC = startTimeUTC;
            EndTimeUTC = endTimeUTC;
        }

        [JsonProperty(PropertyName = "channelNumber")]
        public int? ChannelNumber { get; set; }

        [JsonProperty(PropertyName = "startTimeUTC")]
        public DateTime? StartTimeUTC { get; set; }

        [JsonProperty(PropertyName = "endTimeUTC")]
        public DateTime? EndTimeUTC { get; set; }

    }
}
