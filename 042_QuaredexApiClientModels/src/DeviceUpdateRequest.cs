namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    /// <summary>
    /// Body for updating a device model.
    /// </summary>
    public class DeviceUpdateRequest
    {
        /// <summary>
        /// Initializes a new instance of the DeviceUpdateRequest class.
        /// </summary>
        public DeviceUpdateRequest()
        {
        }

        /// <summary>
        /// Initializes a new instance of the DeviceUpdateRequest class.
        /// </summary>
        public DeviceUpdateRequest(string name, IDictionary<string, string> attributes = default(IDictionary<string, string>), string options = default(string))
        {
            Name = name;
            Attributes = attributes;
            Options = options;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "attributes")]
        public IDictionary<string, string> Attributes { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "options")]
        public string Options { get; set; }
    }
}
