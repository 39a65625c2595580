/*
 * Label dictionary for a new scenario and a sample count.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Quaredex.DTO.Test
{
  public class ScenarioAddRequest
  {
    [JsonConverter(typeof(DictionaryKeysAreNotPropertyNamesJsonConverter))]
    public Dictionary<string, string> Labels { get; set; }

    /// <summary>
    /// The sample count is sent as a string, not a number.
    /// </summary>
    public string NumOfSamples { get; set; }
  }
}
