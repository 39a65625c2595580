namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// One page of project search results. There is no validation, so both Data and TotalResults
    /// may be null.
    /// </summary>
    public class ProjectFindResponse
    {
        /// <summary>
        /// Initializes a new instance of the ProjectFindResponse class.
        /// </summary>
        public ProjectFindResponse()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProjectFindResponse class.
        /// </summary>
        public ProjectFindResponse(IList<ProjectSummary> data = default(IList<ProjectSummary>), int? totalResults = default(int?))
        {
            // TotalResults is a separate value from Data, so it is not derived from Data.Count.
            Data = data;
            TotalResults = totalResults;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "data")]
        public IList<ProjectSummary> Data { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "totalResults")]
        public int? TotalResults { get; set; }
    }
}
