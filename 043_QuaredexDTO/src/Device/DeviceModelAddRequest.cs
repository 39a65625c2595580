using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Quaredex.DTO.Device
{
    /// <summary>
    /// New model name and its attributes, with keys kept exactly as given.
    /// </summary>
    public class DeviceModelAddRequest
    {
        /// <summary>
        /// Name of device.
        /// </summary>
        /// <example>iPhone 6</example>
        [Required]
        public string Name { get; set; }

        /// <summary>
        /// Device attributes and their values. Attribute names and values are case-sensitive.
        /// </summary>
        /// <example>{ "os":"Android", "os_version"="1.5" }</example>
        [Required]
        [JsonConverter(typeof(DictionaryKeysAreNotPropertyNamesJsonConverter))]
        public Dictionary<string, string> Attributes { get; set; }

    }
}
