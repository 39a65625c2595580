using Microsoft.Rest;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Models = TeldaRia.API.Client.Models;

namespace TeldaRia.API.Client.Models
{
    public partial class ChannelMosUplink
    {
        /// <summary>
        /// Initializes a new instance of the ChannelMosUplink class.
        /// </summary>
        public ChannelMosUplink()
        {
          // Same hook as the downlink model; it runs only if another partial part implements it.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the ChannelMosUplink class.
        /// </summary>
        public ChannelMosUplink(System.DateTime? timeStampUTC = default(System.DateTime?), bool? isExcluded = default(bool?), IList<ChannelVQInfo> channels = default(IList<ChannelVQInfo>))
        {
            // Omitted arguments leave the properties null.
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
        /// Shares the ChannelVQInfo element type with the downlink model. It may be null.
        /// </summary>
        [JsonProperty(PropertyName = "channels")]
        public IList<ChannelVQInfo> Channels { get; set; }

    }
}
