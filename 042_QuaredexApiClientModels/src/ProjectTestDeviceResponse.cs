/*
 * Describes a device attached to a project test as returned in a JSON payload. It embeds a full
 * DeviceModelSummary where ProjectTestDeviceAddRequest and ProjectTestDeviceUpdateRequest carry
 * only a deviceModelId int. Validate requires the hardware id, device model, device code and
 * attribute map, then calls the nested model's own Validate, so one call checks the object and its
 * child together.
 */
namespace Quaredex.Api.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;

    public class ProjectTestDeviceResponse
    {
        /// <summary>
        /// Initializes a new instance of the ProjectTestDeviceResponse class.
        /// </summary>
        public ProjectTestDeviceResponse()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProjectTestDeviceResponse class.
        /// </summary>
        public ProjectTestDeviceResponse(int id, string hardwareId, DeviceModelSummary deviceModel, string deviceCode, IDictionary<string, string> attributes)
        {
            // All five parameters are required, but the constructor does not check them. A null
            // passed in is stored as is and is reported only when Validate runs.
            Id = id;
            HardwareId = hardwareId;
            DeviceModel = deviceModel;
            DeviceCode = deviceCode;
            // Attributes keeps the dictionary reference passed in, so entries added to it later by
            // the caller appear here too.
            Attributes = attributes;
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
        [JsonProperty(PropertyName = "deviceModel")]
        public DeviceModelSummary DeviceModel { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "deviceCode")]
        public string DeviceCode { get; set; }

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
            // The checks stop at the first null member in the order HardwareId, DeviceModel,
            // DeviceCode, Attributes. An empty string or an empty Attributes dictionary passes.
            if (HardwareId == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "HardwareId");
            }
            if (DeviceModel == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "DeviceModel");
            }
            if (DeviceCode == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "DeviceCode");
            }
            if (Attributes == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Attributes");
            }
            // The device model is validated last, after the four null checks on this object, so
            // any of those failures is reported before a problem inside the model.
            if (DeviceModel != null)
            {
                DeviceModel.Validate();
            }
        }
    }
}
