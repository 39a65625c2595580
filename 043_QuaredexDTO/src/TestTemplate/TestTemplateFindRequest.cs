/*
 * Search criteria for a test template by name, type, probe configuration and labels; Newtonsoft
 * serializes the label dictionary through a custom converter.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Quaredex.DTO.TestTemplate
{
    public class TestTemplateFindRequest
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public string ProbeConfiguration { get; set; }
        [JsonConverter(typeof(DictionaryKeysAreNotPropertyNamesJsonConverter))]
        public Dictionary<string, string> TemplateLabels { get; set; }
    }
}
