namespace TeldaRia.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public partial class CPSummaryResponse
    {
        /// <summary>
        /// Initializes a new instance of the CPSummaryResponse class.
        /// </summary>
        public CPSummaryResponse() { }

        /// <summary>
        /// Initializes a new instance of the CPSummaryResponse class.
        /// </summary>
        public CPSummaryResponse(IList<CpSummary> summary = default(IList<CpSummary>))
        {
            // The list is kept by reference; a null list stays null and is not replaced by an
            // empty one.
            Summary = summary;
        }

        [JsonProperty(PropertyName = "summary")]
        public IList<CpSummary> Summary { get; set; }

    }
}
