namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Reference-session data together with who last changed it and when. All members are optional.
    /// </summary>
    public class ReferenceDataResponse
    {
        /// <summary>
        /// Initializes a new instance of the ReferenceDataResponse class.
        /// </summary>
        public ReferenceDataResponse()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ReferenceDataResponse class.
        /// </summary>
        public ReferenceDataResponse(string lastModifiedBy = default(string), System.DateTime? lastModfiedDate = default(System.DateTime?), IDictionary<string, string> referenceSessions = default(IDictionary<string, string>))
        {
            // The property name and its JSON name match exactly, so both must change together or
            // deserialisation will silently leave the property null.
            LastModifiedBy = lastModifiedBy;
            LastModfiedDate = lastModfiedDate;
            // The dictionary is stored by reference and is not copied.
            ReferenceSessions = referenceSessions;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "lastModifiedBy")]
        public string LastModifiedBy { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "lastModfiedDate")]
        public System.DateTime? LastModfiedDate { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "referenceSessions")]
        public IDictionary<string, string> ReferenceSessions { get; set; }
    }
}
