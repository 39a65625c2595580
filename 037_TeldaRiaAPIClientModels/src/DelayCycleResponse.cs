namespace TeldaRia.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public partial class DelayCycleResponse
    {
        /// <summary>
        /// Initializes a new instance of the DelayCycleResponse class.
        /// </summary>
        public DelayCycleResponse() { }

        /// <summary>
        /// Initializes a new instance of the DelayCycleResponse class.
        /// </summary>
        public DelayCycleResponse(IList<DelayCycleData> delayCycles = default(IList<DelayCycleData>))
        {
            // The list is stored as given and may be null if the response leaves it out.
            DelayCycles = delayCycles;
        }

        [JsonProperty(PropertyName = "delayCycles")]
        public IList<DelayCycleData> DelayCycles { get; set; }

    }
}
