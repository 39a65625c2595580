/*
 * Describes one Rttm entry tied to a cycle: a long cycle id, its cycle number, a NomadSN string, a
 * channel string, a channel number and an exclusion flag. All of them are nullable and mapped to
 * camelCase JSON names.
 */
namespace TeldaRia.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;

    public partial class RttmInfo
    {
        /// <summary>
        /// Initializes a new instance of the RttmInfo class.
        /// </summary>
        public RttmInfo() { }

        /// <summary>
        /// Initializes a new instance of the RttmInfo class.
        /// </summary>
        public RttmInfo(long? cycleId = default(long?), int? cycleNumber = default(int?), string nomadSN = default(string), string channelRttm = default(string), bool? isExcluded = default(bool?), 
        int? channelNumber = default(int?))
        {
            CycleId = cycleId;
            CycleNumber = cycleNumber;
            NomadSN = nomadSN;
            ChannelRttm = channelRttm;
            IsExcluded = isExcluded;
            ChannelNumber = channelNumber;
        }

        [JsonProperty(PropertyName = "cycleId")]
        public long? CycleId { get; set; }

        [JsonProperty(PropertyName = "cycleNumber")]
        public int? CycleNumber { get; set; }

        [JsonProperty(PropertyName = "nomadSN")]
        public string NomadSN { get; set; }

        /// <summary>
        /// Held as a string while ChannelNumber is an int, so the two are not interchangeable, and
        /// nothing here keeps them consistent.
        /// </summary>
        [JsonProperty(PropertyName = "channelRttm")]
        public string ChannelRttm { get; set; }

        /// <summary>
        /// Null when the JSON omits it, which is distinct from false.
        /// </summary>
        [JsonProperty(PropertyName = "isExcluded")]
        public bool? IsExcluded { get; set; }

        [JsonProperty(PropertyName = "channelNumber")]
        public int? ChannelNumber { get; set; }

    }
}
