using Microsoft.Rest;
using Newtonsoft.Json;
using System.Collections.Generic;
using Models = TeldaRia.API.Client.Models;

namespace TeldaRia.API.Client.Models
{
    public partial class CPChannelAccessResponse
    {
        /// <summary>
        /// Initializes a new instance of the CPChannelAccessResponse class.
        /// </summary>
        public CPChannelAccessResponse()
        {
          // The hook runs once per construction.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the CPChannelAccessResponse class.
        /// </summary>
        public CPChannelAccessResponse(IList<ChannelAccessTime> channelAccessTime = default(IList<ChannelAccessTime>))
        {
            // The list is stored as passed in, so changes to the caller's list show up here.
            ChannelAccessTime = channelAccessTime;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();


        /// <summary>
        /// Null if the service omits the "channelAccessTime" key.
        /// </summary>
        [JsonProperty(PropertyName = "channelAccessTime")]
        public IList<ChannelAccessTime> ChannelAccessTime { get; set; }

    }
}
