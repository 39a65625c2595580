namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    /// <summary>
    /// One device attribute with the values it may take.
    /// </summary>
    public class DeviceAttributeList
    {
        /// <summary>
        /// Initializes a new instance of the DeviceAttributeList class.
        /// </summary>
        public DeviceAttributeList()
        {
        }

        /// <summary>
        /// Initializes a new instance of the DeviceAttributeList class.
        /// </summary>
        public DeviceAttributeList(string attributeName, IList<string> attributeValues, string type, bool isRequired)
        {
            AttributeName = attributeName;
            AttributeValues = attributeValues;
            Type = type;
            IsRequired = isRequired;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "attributeName")]
        public string AttributeName { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "attributeValues")]
        public IList<string> AttributeValues { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "isRequired")]
        public bool IsRequired { get; set; }
    }
}
