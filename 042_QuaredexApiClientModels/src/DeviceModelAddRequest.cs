namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    /// <summary>
    /// Body for adding a device model.
    /// </summary>
    public class DeviceModelAddRequest
    {
        /// <summary>
        /// Initializes a new instance of the DeviceModelAddRequest class.
        /// </summary>
        public DeviceModelAddRequest()
        {
        }

        /// <summary>
        /// Initializes a new instance of the DeviceModelAddRequest class.
        /// </summary>
        public DeviceModelAddRequest(string name, IDictionary<string, string> attributes)
        {
            Name = name;
            Attributes = attributes;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "attributes")]
        public IDictionary<string, string> Attributes { get; set; }
    }
}
