using Microsoft.Rest;
using Newtonsoft.Json;
using Models = TeldaRia.API.Client.Models;

namespace TeldaRia.API.Client.Models
{
    /// <summary>
    /// Definition of the ChannelVQInfo class.
    /// </summary>
    public partial class ChannelVQInfo
    {
        /// <summary>
        /// Initializes a new instance of the ChannelVQInfo class.
        /// </summary>
        public ChannelVQInfo()
        {
          // CustomInit is the extension point for defaults.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the ChannelVQInfo class.
        /// </summary>
        public ChannelVQInfo(double? channelNumber = default(double?), double? mosScore = default(double?), bool? isExcluded = default(bool?), long? cycleId = default(long?), int? cycleNumber = default(int?), string nomadSN = default(string))
        {
            // ChannelNumber is a double here but an int in ChannelInfo, so values do not convert
            // directly between the two models.
            ChannelNumber = channelNumber;
            MosScore = mosScore;
            IsExcluded = isExcluded;
            CycleId = cycleId;
            CycleNumber = cycleNumber;
            NomadSN = nomadSN;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();


        /// <summary>
        /// Declared double?; whole-number JSON values still deserialize into it.
        /// </summary>
        [JsonProperty(PropertyName = "channelNumber")]
        public double? ChannelNumber { get; set; }

        [JsonProperty(PropertyName = "mosScore")]
        public double? MosScore { get; set; }

        [JsonProperty(PropertyName = "isExcluded")]
        public bool? IsExcluded { get; set; }

        /// <summary>
        /// A long so it can hold identifiers beyond the int range.
        /// </summary>
        [JsonProperty(PropertyName = "cycleId")]
        public long? CycleId { get; set; }

        [JsonProperty(PropertyName = "cycleNumber")]
        public int? CycleNumber { get; set; }

        [JsonProperty(PropertyName = "nomadSN")]
        public string NomadSN { get; set; }

    }
}
