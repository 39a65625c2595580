using Microsoft.Rest;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Models = TeldaRia.API.Client.Models;

namespace TeldaRia.API.Client.Models
{
    public partial class ChannelMosDownlink
    {
        /// <summary>
        /// Initializes a new instance of the ChannelMosDownlink class.
        /// </summary>
        public ChannelMosDownlink()
        {
          // CustomInit runs after construction so partial implementations can set defaults.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the ChannelMosDownlink class.
        /// </summary>
        public ChannelMosDownlink(System.DateTime? timeStampUTC = default(System.DateTime?), bool? isExcluded = default(bool?), IList<ChannelVQInfo> channels = default(IList<ChannelVQInfo>))
        {
            // Defaults leave every property null when the argument is omitted.
            TimeStampUTC = timeStampUTC;
            IsExcluded = isExcluded;
            Channels = channels;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();


        [JsonProperty(PropertyName = "timeStampUTC")]
        public System.DateTime? TimeStampUTC { get; set; }

        [JsonProperty(PropertyName = "isExcluded")]
        public bool? IsExcluded { get; set; }

        /// <summary>
        /// Elements are ChannelVQInfo, which carries a MOS score, unlike ChannelInfo, which carries
        /// a time.
        /// </summary>
        [JsonProperty(PropertyName = "channels")]
        public IList<ChannelVQInfo> Channels { get; set; }

    }
}
