using Microsoft.Rest;
using Newtonsoft.Json;
using System.Collections.Generic;
using Models = TeldaRia.API.Client.Models;

namespace TeldaRia.API.Client.Models
{
    public partial class CPChannelByRttmResponse
    {
        /// <summary>
        /// Initializes a new instance of the CPChannelByRttmResponse class.
        /// </summary>
        public CPChannelByRttmResponse()
        {
          // The hook runs after the optional list is assigned.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the CPChannelByRttmResponse class.
        /// </summary>
        public CPChannelByRttmResponse(IList<ChannelRttmCP> channelRttmCP = default(IList<ChannelRttmCP>))
        {
            // The list is assigned by reference, not copied.
            ChannelRttmCP = channelRttmCP;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();


        /// <summary>
        /// The JSON key name must match the service exactly, including the "CP" casing.
        /// </summary>
        [JsonProperty(PropertyName = "channelRttmCP")]
        public IList<ChannelRttmCP> ChannelRttmCP { get; set; }

    }
}
