namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Result of a template update: its id, path and name, each of which may be null.
    /// </summary>
    public class ProjectTemplateUpdateResponse
    {
        /// <summary>
        /// Initializes a new instance of the ProjectTemplateUpdateResponse
        /// class.
        /// </summary>
        public ProjectTemplateUpdateResponse()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProjectTemplateUpdateResponse
        /// class.
        /// </summary>
        public ProjectTemplateUpdateResponse(int? id = default(int?), string templatePath = default(string), string templateName = default(string))
        {
            // The arguments are stored as given, with no check.
            Id = id;
            TemplatePath = templatePath;
            TemplateName = templateName;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int? Id { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "templatePath")]
        public string TemplatePath { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "templateName")]
        public string TemplateName { get; set; }
    }
}
