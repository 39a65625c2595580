using Microsoft.Rest;
using Newtonsoft.Json;
using System.Collections.Generic;
using Models = TeldaRia.API.Client.Models;

namespace TeldaRia.API.Client.Models
{
    public partial class CPChannelDurationResponse
    {
        /// <summary>
        /// Initializes a new instance of the CPChannelDurationResponse class.
        /// </summary>
        public CPChannelDurationResponse()
        {
          // The partial hook runs last.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the CPChannelDurationResponse class.
        /// </summary>
        public CPChannelDurationResponse(IList<ChannelDuration> channelDuration = default(IList<ChannelDuration>))
        {
            // The list is assigned by reference and may be null.
            ChannelDuration = channelDuration;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();


        /// <summary>
        /// Null when the service omits "channelDuration".
        /// </summary>
        [JsonProperty(PropertyName = "channelDuration")]
        public IList<ChannelDuration> ChannelDuration { get; set; }

    }
}
