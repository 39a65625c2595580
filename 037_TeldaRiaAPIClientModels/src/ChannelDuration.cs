using Microsoft.Rest;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Models = TeldaRia.API.Client.Models;

namespace TeldaRia.API.Client.Models
{
    public partial class ChannelDuration
    {
        /// <summary>
        /// Initializes a new instance of the ChannelDuration class.
        /// </summary>
        public ChannelDuration()
        {
          // The partial CustomInit hook runs after construction; without an implementation the
          // call does nothing.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the ChannelDuration class.
        /// </summary>
        public ChannelDuration(System.DateTime? timeStampUTC = default(System.DateTime?), bool? isExcluded = default(bool?), IList<ChannelInfo> channels = default(IList<ChannelInfo>))
        {
            // Optional arguments default to null, which distinguishes "not set" from false or an
            // empty list.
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
        /// Uses the same ChannelInfo element type as channel access time. It is null if the JSON
        /// key is absent.
        /// </summary>
        [JsonProperty(PropertyName = "channels")]
        public IList<ChannelInfo> Channels { get; set; }

    }
}
