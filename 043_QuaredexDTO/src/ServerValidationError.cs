/*
 * Validation error summary with a description and a string-keyed error map.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Quaredex.DTO
{
  public class ServerValidationError
  {
    public string ValidationError { get; set; }

    public string Description { get; set; }

    /// <summary>
    /// Keys are written through the custom converter as invariant-culture property names.
    /// </summary>
    [JsonConverter(typeof(DictionaryKeysAreNotPropertyNamesJsonConverter))]
    public Dictionary<string, string> Errors { get; set; }
  }
}
