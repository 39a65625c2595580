namespace TeldaRia.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public partial class SessionInfoResponse
    {
        /// <summary>
        /// Initializes a new instance of the SessionInfoResponse class.
        /// </summary>
        public SessionInfoResponse() { }

        /// <summary>
        /// Initializes a new instance of the SessionInfoResponse class.
        /// </summary>
        public SessionInfoResponse(IList<SessionInfo> sessions = default(IList<SessionInfo>))
        {
            // The list is stored as given; callers should allow for null.
            Sessions = sessions;
        }

        [JsonProperty(PropertyName = "sessions")]
        public IList<SessionInfo> Sessions { get; set; }

    }
}
