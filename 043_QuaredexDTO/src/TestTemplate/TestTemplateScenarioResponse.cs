/*
 * One scenario of a test template: its id, and a Required label dictionary serialized through a
 * custom JSON converter. It also holds the completion type and completion parameters as text.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Quaredex.DTO.Test;

namespace Quaredex.DTO.TestTemplate
{
    public class TestTemplateScenarioResponse
    {
        public int Id { get; set; }

        [Required]
        [JsonConverter(typeof(DictionaryKeysAreNotPropertyNamesJsonConverter))]
        public Dictionary<string, string> Labels { get; set; }

        public ScenarioCompletionType CompletionType { get; set; }

        public string CompletionParameters { get; set; }
    }
}
