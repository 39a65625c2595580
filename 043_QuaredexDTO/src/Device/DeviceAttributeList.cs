using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Quaredex.DTO.Device
{
    /// <summary>
    /// One attribute and its allowed values, with a flag saying whether a value must be picked.
    /// </summary>
    public class DeviceAttributeList

    {
        /// <summary>
        /// Name of device attribute.
        /// </summary>
        /// <example>os</example>
        [Required]
        public string AttributeName { get; set; }

        /// <summary>
        /// List of the device attribute values.
        /// </summary>
        /// <example>os_version</example>
        [Required]
        public string[] AttributeValues { get; set; }

        /// <summary>
        /// Determines property type for attribute values.
        /// </summary>
        /// <example>ios</example>
        [Required]
        public string Type { get; set; }

        /// <summary>
        /// Indicates if the attribute is required. This should determine if a value is always required to be picked.
        /// </summary>
        /// <example>true</example>
        [Required]
        public bool IsRequired { get; set; }
        
    }
}
