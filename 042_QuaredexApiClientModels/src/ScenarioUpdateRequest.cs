/*
 * Holds the body of a scenario update: a nullable completion type and two free-form strings, each
 * mapped by Newtonsoft.Json to its own camelCase JSON key.
 */
using Newtonsoft.Json;

namespace Quaredex.Api.Client.Models
{
    public class ScenarioUpdateRequest
    {
        public ScenarioUpdateRequest()
        {
        }

        public ScenarioUpdateRequest(int? completionType = default(int?), string completionParameters = default(string), string options = default(string))
        {
            CompletionType = completionType;
            CompletionParameters = completionParameters;
            Options = options;
        }

        /// <summary>
        /// Nullable, so an unset type stays null instead of 0, and Newtonsoft.Json writes it as
        /// null under its default settings.
        /// </summary>
        [JsonProperty(PropertyName = "completionType")]
        public int? CompletionType { get; set; }

        [JsonProperty(PropertyName = "completionParameters")]
        public string CompletionParameters { get; set; }

        [JsonProperty(PropertyName = "options")]
        public string Options { get; set; }
    }
}
