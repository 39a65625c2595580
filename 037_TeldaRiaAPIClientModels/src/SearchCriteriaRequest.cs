namespace TeldaRia.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public partial class SearchCriteriaRequest
    {
        /// <summary>
        /// Initializes a new instance of the SearchCriteriaRequest class.
        /// </summary>
        public SearchCriteriaRequest() { }

        /// <summary>
        /// Initializes a new instance of the SearchCriteriaRequest class.
        /// </summary>
        public SearchCriteriaRequest(IList<ProjectSearch> projects = default(IList<ProjectSearch>))
        {
            // The list is stored by reference; a null list is omitted on send under default
            // settings.
            Projects = projects;
        }

        [JsonProperty(PropertyName = "projects")]
        public IList<ProjectSearch> Projects { get; set; }

    }
}
