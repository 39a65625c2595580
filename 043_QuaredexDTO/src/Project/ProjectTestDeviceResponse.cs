using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Quaredex.DTO.Device;

namespace Quaredex.DTO.Project
{
    /// <summary>
    /// A project test device as returned, including the model summary and the device code for this
    /// project.
    /// </summary>
    public class ProjectTestDeviceResponse
    {
        /// <summary>
        /// Quaredex identifier for device.
        /// </summary>
        /// <example>515</example>
        [Required]
        public int Id { get; set; }

        /// <summary>
        /// Hardware Identifier (Phone Number #, Serial #, IMEI) for device.
        /// </summary>
        [Required]
        public string HardwareId { get; set; }

        /// <summary>
        /// Identifies the selected model for this device.
        /// </summary>
        [Required]
        public DeviceModelSummary DeviceModel { get; set; }

        /// <summary>
        /// Device Code assigned to device for this project.
        /// </summary>
        /// <example>A0865</example>
        [Required]
        public string DeviceCode { get; set; }

        /// <summary>
        /// Device attributes and their values.
        /// </summary>
        /// <example>{ "os":"Android", "os_version"="1.5" }</example>
        [Required]
        [JsonConverter(typeof(DictionaryKeysAreNotPropertyNamesJsonConverter))]
        public Dictionary<string, string> Attributes { get; set; }
    }
}
