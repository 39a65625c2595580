namespace TeldaRia.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;

    public partial class ProjectSearch
    {
        /// <summary>
        /// Initializes a new instance of the ProjectSearch class.
        /// </summary>
        public ProjectSearch() { }

        /// <summary>
        /// Initializes a new instance of the ProjectSearch class.
        /// </summary>
        public ProjectSearch(int? quaredexProjectId = default(int?), string name = default(string), bool? isIncluded = default(bool?))
        {
            // Used both inside search requests and as items in project summary results.
            QuaredexProjectId = quaredexProjectId;
            Name = name;
            IsIncluded = isIncluded;
        }

        [JsonProperty(PropertyName = "quaredexProjectId")]
        public int? QuaredexProjectId { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// Nullable, so an unset value is left out instead of being sent as false.
        /// </summary>
        [JsonProperty(PropertyName = "isIncluded")]
        public bool? IsIncluded { get; set; }

    }
}
