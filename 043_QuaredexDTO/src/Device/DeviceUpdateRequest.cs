using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Quaredex.DTO.Device
{
    /// <summary>
    /// Device rename and attribute update; Attributes is optional here.
    /// </summary>
    public class DeviceUpdateRequest
    {

        /// <summary>
        /// Name of device.
        /// </summary>
        /// <example>iPhone 5</example>
        [Required]
        public string Name { get; set; }

        /// <summary>
        /// Device attributes and their values.
        /// </summary>
        /// <example>{ "os":"Android", "os_version"="1.5" }</example>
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
        /// Empty by default, so an omitted Options reads as "" and not null.
        /// </summary>
        private string _options = string.Empty;
    }

}
