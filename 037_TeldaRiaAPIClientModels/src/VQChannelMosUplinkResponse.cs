using Newtonsoft.Json;
using System.Collections.Generic;

namespace TeldaRia.API.Client.Models
{
    /// <summary>
    /// Yield the uplink MOS values.
    /// </summary>
    public partial class VQChannelMosUplinkResponse
    {
        /// <summary>
        /// Initializes a new instance of the VQChannelMosUplinkResponse class.
        /// </summary>
        public VQChannelMosUplinkResponse()
        {
          // Same as the downlink response: without a CustomInit implementation this call compiles
          // away, and ChannelMosUplink stays null.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the VQChannelMosUplinkResponse class.
        /// </summary>
        public VQChannelMosUplinkResponse(IList<ChannelMosUplink> channelMosUplink = default(IList<ChannelMosUplink>))
        {
            // The list is assigned first so that CustomInit, which runs after it, gets the final
            // say over any defaults.
            ChannelMosUplink = channelMosUplink;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        [JsonProperty(PropertyName = "channelMosUplink")]
        public IList<ChannelMosUplink> ChannelMosUplink { get; set; }

    }
}
