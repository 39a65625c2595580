/*
 * Device label restrictions for a test, held as a string-to-string map serialised through the
 * dictionary key converter.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Quaredex.DTO.Probe
{
    public class ProbeConfigurationRestrictions
    {
        [JsonConverter(typeof(DictionaryKeysAreNotPropertyNamesJsonConverter))]
        public Dictionary<string, string> DeviceLabels { get; set; }
    }
}
