using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Quaredex.DTO.Project
{
    /// <summary>
    /// Body for updating a project test device; the same shape as the add request plus Options.
    /// </summary>
    public class ProjectTestDeviceUpdateRequest
    
    {
        /// <summary>
        /// Hardware Identifier (Phone Number #, Serial #, IMEI) for device.
        /// </summary>
        [Required(AllowEmptyStrings = false, ErrorMessage = "Hardware Id is required")]
        public string HardwareId { get; set; }

        /// <summary>
        /// Id of device model to select.
        /// </summary>
        [Required(ErrorMessage = "Model is required")]
        public int DeviceModelId { get; set; }

        /// <summary>
        /// Device attributes and their values. Attribute names and values are case-sensitive.
        /// 
        /// If device attributes aren't supplied for ALL matching device attributes in project the update will fail.
        /// </summary>
        /// <example>{ "os":"Android", "os_version"="1.5" }</example>
        [Required]
        [JsonConverter(typeof(DictionaryKeysAreNotPropertyNamesJsonConverter))]
        public Dictionary<string, string> Attributes { get; set; }

        /// <summary>
        /// Updates specific attributes. Please use 'allowoverwrite' or 'allowimmutableupdate' for this purpose.
        /// </summary>
        [DefaultValue("")]
        public string Options 
        {
            get 
            {
                return this._options;
            }
            set 
            {
                this._options = value;
            }
        } 
        
        /// <summary>
        /// Starts as empty rather than null, so an omitted Options reads as an empty string.
        /// </summary>
        private string _options = string.Empty;
    }
}
