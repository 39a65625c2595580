namespace TeldaRia.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public partial class ProjectSummaryResponse
    {
        /// <summary>
        /// Initializes a new instance of the ProjectSummaryResponse class.
        /// </summary>
        public ProjectSummaryResponse() { }

        /// <summary>
        /// Initializes a new instance of the ProjectSummaryResponse class.
        /// </summary>
        public ProjectSummaryResponse(IList<ProjectSearch> projectSummary = default(IList<ProjectSearch>), int? totalResults = default(int?))
        {
            // TotalResults is set separately from the list and need not equal
            // ProjectSummary.Count.
            ProjectSummary = projectSummary;
            TotalResults = totalResults;
        }

        [JsonProperty(PropertyName = "projectSummary")]
        public IList<ProjectSearch> ProjectSummary { get; set; }

        /// <summary>
        /// Null when the service does not send a total.
        /// </summary>
        [JsonProperty(PropertyName = "totalResults")]
        public int? TotalResults { get; set; }

    }
}
