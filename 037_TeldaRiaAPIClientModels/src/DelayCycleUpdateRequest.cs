namespace TeldaRia.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public partial class DelayCycleUpdateRequest
    {
        /// <summary>
        /// Initializes a new instance of the DelayCycleUpdateRequest class.
        /// </summary>
        public DelayCycleUpdateRequest() { }

        /// <summary>
        /// Initializes a new instance of the DelayCycleUpdateRequest class.
        /// </summary>
        public DelayCycleUpdateRequest(int? projectID = default(int?), IList<DelayCycleRowChange> rowChanges = default(IList<DelayCycleRowChange>))
        {
            // The JSON key is "projectID" with a capital D, unlike "projectId" in
            // CPCycleUpdateRequest; each must match its own endpoint.
            ProjectID = projectID;
            RowChanges = rowChanges;
        }

        [JsonProperty(PropertyName = "projectID")]
        public int? ProjectID { get; set; }

        /// <summary>
        /// Rows left out of this list are not named in the request.
        /// </summary>
        [JsonProperty(PropertyName = "rowChanges")]
        public IList<DelayCycleRowChange> RowChanges { get; set; }

    }
}
