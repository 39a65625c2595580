namespace Quaredex.Api.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Body for adding a test device. HardwareId and Attributes are required; DeviceModelId is an
    /// int, so it always has a value, 0 when unset.
    /// </summary>
    public class ProjectTestDeviceAddRequest
    {
        /// <summary>
        /// Initializes a new instance of the ProjectTestDeviceAddRequest
        /// class.
        /// </summary>
        public ProjectTestDeviceAddRequest()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProjectTestDeviceAddRequest
        /// class.
        /// </summary>
        public ProjectTestDeviceAddRequest(string hardwareId, int deviceModelId, IDictionary<string, string> attributes)
        {
            // The Attributes dictionary is stored by reference and is not copied.
            HardwareId = hardwareId;
            DeviceModelId = deviceModelId;
            Attributes = attributes;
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
        /// Validate the object.
        /// </summary>
        /// <exception cref="ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // The checks run in the order HardwareId, then Attributes; the first null one throws.
            if (HardwareId == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "HardwareId");
            }
            // An empty dictionary passes, because only null is rejected.
            if (Attributes == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Attributes");
            }
        }
    }
}
