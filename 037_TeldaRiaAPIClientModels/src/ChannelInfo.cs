using Microsoft.Rest;
using Newtonsoft.Json;
using Models = TeldaRia.API.Client.Models;

namespace TeldaRia.API.Client.Models
{
    /// <summary>
    /// Definition of the ChannelInfo class.
    /// </summary>
    public partial class ChannelInfo
    {
        /// <summary>
        /// Initializes a new instance of the ChannelInfo class.
        /// </summary>
        public ChannelInfo()
        {
          // CustomInit is the only hook for defaults, and it runs last.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the ChannelInfo class.
        /// </summary>
        public ChannelInfo(int? channelNumber = default(int?), double? timeInSeconds = default(double?), bool? isExcluded = default(bool?), long? cycleId = default(long?), int? cycleNumber = default(int?), string nomadSN = default(string))
        {
            // All values are nullable, so a missing JSON field deserializes to null rather than 0
            // or false.
            ChannelNumber = channelNumber;
            TimeInSeconds = timeInSeconds;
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


        [JsonProperty(PropertyName = "channelNumber")]
        public int? ChannelNumber { get; set; }

        /// <summary>
        /// Measured in seconds as a double, so fractions are allowed; for example, 1.25 means one
        /// and a quarter seconds.
        /// </summary>
        [JsonProperty(PropertyName = "timeInSeconds")]
        public double? TimeInSeconds { get; set; }

        [JsonProperty(PropertyName = "isExcluded")]
        public bool? IsExcluded { get; set; }

        /// <summary>
        /// CycleId is a long while CycleNumber is an int. Keep the types as they are so large
        /// identifiers are not truncated.
        /// </summary>
        [JsonProperty(PropertyName = "cycleId")]
        public long? CycleId { get; set; }

        [JsonProperty(PropertyName = "cycleNumber")]
        public int? CycleNumber { get; set; }

        [JsonProperty(PropertyName = "nomadSN")]
        public string NomadSN { get; set; }

    }
}
