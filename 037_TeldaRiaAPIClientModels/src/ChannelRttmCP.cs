using Microsoft.Rest;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Models = TeldaRia.API.Client.Models;

namespace TeldaRia.API.Client.Models
{
    public partial class ChannelRttmCP
    {
        /// <summary>
        /// Initializes a new instance of the ChannelRttmCP class.
        /// </summary>
        public ChannelRttmCP()
        {
          // The partial hook runs after the fields are set.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the ChannelRttmCP class.
        /// </summary>
        public ChannelRttmCP(System.DateTime? timeStampUTC = default(System.DateTime?), bool? isExcluded = default(bool?), IList<RttmInfo> channels = default(IList<RttmInfo>))
        {
            // Optional arguments default to null.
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
        /// Elements are RttmInfo, not ChannelInfo.
        /// </summary>
        [JsonProperty(PropertyName = "channels")]
        public IList<RttmInfo> Channels { get; set; }

    }
}
