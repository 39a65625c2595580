namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Links a project template to a device model. It carries the ids and the template name, and
    /// all three may be null.
    /// </summary>
    public class ProjectTemplateReferencingDeviceModel
    {
        /// <summary>
        /// Initializes a new instance of the
        /// ProjectTemplateReferencingDeviceModel class.
        /// </summary>
        public ProjectTemplateReferencingDeviceModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// ProjectTemplateReferencingDeviceModel class.
        /// </summary>
        public ProjectTemplateReferencingDeviceModel(int? projectTemplateId = default(int?), string projectTemplateName = default(string), int? deviceModelId = default(int?))
        {
            // Nothing here checks that the two ids refer to existing records.
            ProjectTemplateId = projectTemplateId;
            ProjectTemplateName = projectTemplateName;
            DeviceModelId = deviceModelId;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "projectTemplateId")]
        public int? ProjectTemplateId { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "projectTemplateName")]
        public string ProjectTemplateName { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "deviceModelId")]
        public int? DeviceModelId { get; set; }
    }
}
