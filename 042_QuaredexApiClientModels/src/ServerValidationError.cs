/*
 * Models a validation error as a name, a description and a map of messages, which Newtonsoft.Json
 * fills from the keys validationError, description and errors.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Quaredex.Api.Client.Models
{
    public class ServerValidationError
    {
        public ServerValidationError()
        {
        }
        public ServerValidationError(string validationError = default(string), string description = default(string), System.Collections.Generic.IDictionary<string, string> errors = default(System.Collections.Generic.IDictionary<string, string>))
        {
            ValidationError = validationError;
            Description = description;
            Errors = errors;
        }

        [JsonProperty(PropertyName = "validationError")]
        public string ValidationError { get; set; }

        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        /// <summary>
        /// Each key holds exactly one string message, and the dictionary stays null when the JSON
        /// has no errors key.
        /// </summary>
        [JsonProperty(PropertyName = "errors")]
        public System.Collections.Generic.IDictionary<string, string> Errors { get; set; }
    }
}
