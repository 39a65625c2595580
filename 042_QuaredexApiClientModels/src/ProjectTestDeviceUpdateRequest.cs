namespace Quaredex.Api.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Update body for a test device. It is the same as the add request plus an optional Options
    /// string.
    /// </summary>
    public class ProjectTestDeviceUpdateRequest
    {
        /// <summary>
        /// Initializes a new instance of the ProjectTestDeviceUpdateRequest
        /// class.
        /// </summary>
        public ProjectTestDeviceUpdateRequest()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProjectTestDeviceUpdateRequest
        /// class.
        /// </summary>
        public ProjectTestDeviceUpdateRequest(string hardwareId, int deviceModelId, IDictionary<string, string> attributes, string options = default(string))
        {
            // DeviceModelId is an int and cannot be left out; it is sent as 0 unless it is set.
            HardwareId = hardwareId;
            DeviceModelId = deviceModelId;
            Attributes = attributes;
            Options = options;
        }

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
        [JsonProperty(PropertyName = "attributes")]
        public IDictionary<string, string> Attributes { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "options")]
        public string Options { get; set; }

        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // The checks run in the order HardwareId, then Attributes; Options is never checked.
            if (HardwareId == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "HardwareId");
            }
            if (Attributes == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Attributes");
            }
        }
    }
}
