namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Search criteria for project templates. Both members are optional and neither is checked.
    /// </summary>
    public class ProjectTemplateFindRequest
    {
        /// <summary>
        /// Initializes a new instance of the ProjectTemplateFindRequest class.
        /// </summary>
        public ProjectTemplateFindRequest()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProjectTemplateFindRequest class.
        /// </summary>
        public ProjectTemplateFindRequest(string name = default(string), string templatePath = default(string))
        {
            // Each argument is stored as given, so a null member stays null.
            Name = name;
            TemplatePath = templatePath;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "templatePath")]
        public string TemplatePath { get; set; }
    }
}
