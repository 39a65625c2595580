using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Quaredex.DTO.Device
{
    /// <summary>
    /// Model summary; Attributes has no Required, so it may be null.
    /// </summary>
    public class DeviceModelSummary
    {
        /// <summary>
        /// Quaredex device identifier.
        /// </summary>
        /// <example>45</example>
        [Required]
        public int Id { get; set; }

        /// <summary>
        /// Device Name.
        /// </summary>
        /// <example>iPhone 5</example>
        [Required]
        public string Name { get; set; }

        /// <summary>
        /// Device attributes and their values. Attribute names and values are case-sensitive.
        /// </summary>
        /// <example>{ "os":"Android", "os_version"="1.5" }</example>
        [JsonConverter(typeof(DictionaryKeysAreNotPropertyNamesJsonConverter))]
        public Dictionary<string, string[]> Attributes { get; set; }

        /// <summary>
        /// Labels for the device.
        /// </summary>
        public string Labels { get; set; }
    }
}
