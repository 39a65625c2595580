namespace TeldaRia.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public partial class SummaryAllRequestCpSummary
    {
        /// <summary>
        /// Initializes a new instance of the SummaryAllRequestCpSummary class.
        /// </summary>
        public SummaryAllRequestCpSummary() { }

        /// <summary>
        /// Initializes a new instance of the SummaryAllRequestCpSummary class.
        /// </summary>
        public SummaryAllRequestCpSummary(IList<CpSummary> summary = default(IList<CpSummary>))
        {
            // Carries the same CpSummary list shape as CPSummaryResponse under the same "summary"
            // key.
            Summary = summary;
        }

        [JsonProperty(PropertyName = "summary")]
        public IList<CpSummary> Summary { get; set; }

    }
}
