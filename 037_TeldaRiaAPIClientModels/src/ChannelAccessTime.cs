using Microsoft.Rest;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Models = TeldaRia.API.Client.Models;

namespace TeldaRia.API.Client.Models
{
    public partial class ChannelAccessTime
    {
        /// <summary>
        /// Initializes a new instance of the ChannelAccessTime class.
        /// </summary>
        public ChannelAccessTime()
        {
          // CustomInit lets another part of this partial class set defaults. When nothing
          // implements it, the compiler removes the call.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the ChannelAccessTime class.
        /// </summary>
        public ChannelAccessTime(System.DateTime? timeStampUTC = default(System.DateTime?), bool? isExcluded = default(bool?), IList<ChannelInfo> channels = default(IList<ChannelInfo>))
        {
            // Every argument is optional, so any property left unset stays null.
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
        /// May be null when the JSON omits it; check before iterating.
        /// </summary>
        [JsonProperty(PropertyName = "channels")]
        public IList<ChannelInfo> Channels { get; set; }

    }
}
