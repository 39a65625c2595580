using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Quaredex.DTO.TestTemplate
{
    /// <summary>
    /// This describes one test device bound to a template. Labels carry free-form key/value tags
    /// for the device.
    /// </summary>
    public class TestDeviceTemplateDetails
    {
        /// <summary>
        /// Required on a non-nullable int always passes, because zero counts as a value.
        /// </summary>
        [Required]
        public int Id { get; set; }

        [Required]
        public string HardwareId { get; set; }

        [Required]
        public int DeviceModelId { get; set; }

        /// <summary>
        /// The internal Quaredex name for the device.
        /// Use Make/Model for user presentation names.
        /// </summary>
        [Required]
        public string DeviceModelName { get; set; }

        /// <summary>
        /// The converter keeps label keys exactly as sent, so they are not renamed like property
        /// names.
        /// </summary>
        [Required]
        [JsonConverter(typeof(DictionaryKeysAreNotPropertyNamesJsonConverter))]
        public Dictionary<string, string> Labels { get; set; }
    }
}
