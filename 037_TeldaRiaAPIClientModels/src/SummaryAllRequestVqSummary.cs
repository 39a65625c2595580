namespace TeldaRia.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public partial class SummaryAllRequestVqSummary
    {
        /// <summary>
        /// Initializes a new instance of the SummaryAllRequestVqSummary class.
        /// </summary>
        public SummaryAllRequestVqSummary() { }

        /// <summary>
        /// Initializes a new instance of the SummaryAllRequestVqSummary class.
        /// </summary>
        public SummaryAllRequestVqSummary(IList<VqSummary> summary = default(IList<VqSummary>))
        {
            Summary = summary;
        }

        /// <summary>
        /// The element type VqSummary is not defined in these files.
        /// </summary>
        [JsonProperty(PropertyName = "summary")]
        public IList<VqSummary> Summary { get; set; }

    }
}
