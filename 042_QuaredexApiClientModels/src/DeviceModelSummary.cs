namespace Quaredex.Api.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections.Generic;

    /// <summary>
    /// Device model with its attributes. Id and Name are required; only Name can be checked.
    /// </summary>
    public class DeviceModelSummary
    {
        /// <summary>
        /// Initializes a new instance of the DeviceModelSummary class.
        /// </summary>
        public DeviceModelSummary()
        {
        }

        /// <summary>
        /// Initializes a new instance of the DeviceModelSummary class.
        /// </summary>
        public DeviceModelSummary(int id, string name, IDictionary<string, IList<string>> attributes = default(IDictionary<string, IList<string>>), string labels = default(string))
        {
            Id = id;
            Name = name;
            Attributes = attributes;
            Labels = labels;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "attributes")]
        public IDictionary<string, IList<string>> Attributes { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "labels")]
        public string Labels { get; set; }

        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            if (Name == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Name");
            }
        }
    }
}
