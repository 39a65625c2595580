using Newtonsoft.Json;
using System.Collections.Generic;

namespace TeldaRia.API.Client.Models
{
    /// <summary>
    /// Yield the downlink MOS values.
    /// </summary>
    public partial class VQChannelMosDownlinkResponse
    {
        /// <summary>
        /// Initializes a new instance of the 
        /// VQChannelMosDownlinkResponse class.
        /// </summary>
        public VQChannelMosDownlinkResponse()
        {
          // CustomInit is a partial method. If no other part of this class implements it, the C#
          // compiler removes the call, and the list stays null.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// VQChannelMosDownlinkResponse class.
        /// </summary>
        public VQChannelMosDownlinkResponse(IList<ChannelMosDownlink> channelMosDownlink = default(IList<ChannelMosDownlink>))
        {
            // The list is stored by reference. It is set before CustomInit runs, so a CustomInit
            // implementation can see it or replace it.
            ChannelMosDownlink = channelMosDownlink;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        [JsonProperty(PropertyName = "channelMosDownlink")]
        public IList<ChannelMosDownlink> ChannelMosDownlink { get; set; }

    }
}
