namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Report entry for an organization. All members are nullable and there is no validation.
    /// </summary>
    public class Report
    {
        /// <summary>
        /// Initializes a new instance of the Report class.
        /// </summary>
        public Report()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Report class.
        /// </summary>
        public Report(int? id = default(int?), string organization = default(string), string name = default(string), string url = default(string), bool? isDefault = default(bool?), string area = default(string))
        {
            // The arguments are stored as given; IsDefault null is distinct from false.
            Id = id;
            Organization = organization;
            Name = name;
            Url = url;
            IsDefault = isDefault;
            Area = area;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int? Id { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "organization")]
        public string Organization { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "url")]
        public string Url { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "isDefault")]
        public bool? IsDefault { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "area")]
        public string Area { get; set; }
    }
}
