namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Report link attached to a project. Every member is nullable and there is no Validate.
    /// </summary>
    public class ProjectReport
    {
        /// <summary>
        /// Initializes a new instance of the ProjectReport class.
        /// </summary>
        public ProjectReport()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProjectReport class.
        /// </summary>
        public ProjectReport(int? id = default(int?), string url = default(string), string caption = default(string), bool? isDefault = default(bool?))
        {
            // IsDefault is a nullable bool, so false and unset are distinct states.
            Id = id;
            Url = url;
            Caption = caption;
            IsDefault = isDefault;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int? Id { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "url")]
        public string Url { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "caption")]
        public string Caption { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "isDefault")]
        public bool? IsDefault { get; set; }
    }
}
