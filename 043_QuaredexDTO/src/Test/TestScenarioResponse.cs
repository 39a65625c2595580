/*
 * Scenario id, a required label dictionary, a completion type and completion parameter text.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Quaredex.DTO.Test
{
  public class TestScenarioResponse
  {
    public int Id { get; set; }

    /// <summary>
    /// Keys are written through the custom converter as invariant-culture property names.
    /// </summary>
    [Required]
    [JsonConverter(typeof(DictionaryKeysAreNotPropertyNamesJsonConverter))]
    public Dictionary<string, string> Labels { get; set; }

    public ScenarioCompletionType CompletionType { get; set; }

    public string CompletionParameters { get; set; }
  }
}
