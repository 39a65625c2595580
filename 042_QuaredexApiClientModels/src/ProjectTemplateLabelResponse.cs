namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Label entry in a project template. Values is a single string here, while the data-label
    /// classes use a list.
    /// </summary>
    public class ProjectTemplateLabelResponse
    {
        /// <summary>
        /// Initializes a new instance of the ProjectTemplateLabelResponse
        /// class.
        /// </summary>
        public ProjectTemplateLabelResponse()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProjectTemplateLabelResponse
        /// class.
        /// </summary>
        public ProjectTemplateLabelResponse(string type = default(string), string name = default(string), string values = default(string))
        {
            // The members are stored as given, with no check.
            Type = type;
            Name = name;
            Values = values;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "values")]
        public string Values { get; set; }
    }
}
