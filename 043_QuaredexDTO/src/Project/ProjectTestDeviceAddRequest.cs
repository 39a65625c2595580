using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Quaredex.DTO.Project
{
    /// <summary>
    /// Body for adding a test device to a project; all three members are marked required.
    /// </summary>
    public class ProjectTestDeviceAddRequest
    {
        /// <summary>
        /// Hardware Identifier (Phone Number #, Serial #, IMEI) for device.
        /// </summary>
        [Display(Name = "Hardware Id")]
        [Required(AllowEmptyStrings = false, ErrorMessage = "Hardware Id is required")]
        public string HardwareId { get; set; }

        /// <summary>
        /// Id of device model to select.
        /// </summary>
        /// <example>235</example>
        [Required(ErrorMessage = "Model is required")]
        public int DeviceModelId { get; set; }

        /// <summary>
        /// Device attributes and their values. Attribute names and values are case-sensitive.
        /// </summary>
        /// <example>{ "os":"Android", "os_version"="1.5" }</example>
        [Required]
        [JsonConverter(typeof(DictionaryKeysAreNotPropertyNamesJsonConverter))]
        public Dictionary<string, string> Attributes { get; set; }
    }

    
}
