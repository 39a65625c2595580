/*
 * Records one numbered pass with optional start and end times as a JSON object. The attributes
 * give the wire names, and every value may be null, which is what the empty constructor leaves.
 */
using Newtonsoft.Json;
using System;

namespace TeldaRia.API.Client.Models
{
    public class UxDOOCPass
    {
        public UxDOOCPass()
        {
        }

        public UxDOOCPass(DateTime? startTimeUTC = default(DateTime?), DateTime? endTimeUTC = default(DateTime?), int? passNumber = default(int?))
        {
            StartTimeUTC = startTimeUTC;
            EndTimeUTC = endTimeUTC;
            PassNumber = passNumber;
        }

        [JsonProperty(PropertyName = "startTimeUTC")]
        public DateTime? StartTimeUTC { get; set; }

        [JsonProperty(PropertyName = "endTimeUTC")]
        public DateTime? EndTimeUTC { get; set; }

        [JsonProperty(PropertyName = "passNumber")]
        public int? PassNumber { get; set; }

    }
}
