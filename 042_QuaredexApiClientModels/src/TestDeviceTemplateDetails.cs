namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    /// <summary>
    /// Test device of a project template. Every member is required.
    /// </summary>
    public class TestDeviceTemplateDetails
    {
        /// <summary>
        /// Initializes a new instance of the TestDeviceTemplateDetails class.
        /// </summary>
        public TestDeviceTemplateDetails()
        {
        }

        /// <summary>
        /// Initializes a new instance of the TestDeviceTemplateDetails class.
        /// </summary>
        public TestDeviceTemplateDetails(int id, string hardwareId, int deviceModelId, string deviceModelName, IDictionary<string, string> labels)
        {
            Id = id;
            HardwareId = hardwareId;
            DeviceModelId = deviceModelId;
            DeviceModelName = deviceModelName;
            Labels = labels;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "hardwareId")]
        public string HardwareId { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "deviceModelId")]
        public int DeviceModelId { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "deviceModelName")]
        public string DeviceModelName { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "labels")]
        public IDictionary<string, string> Labels { get; set; }
    }
}
