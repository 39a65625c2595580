namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Body for adding a scenario. Both members are optional and neither is checked.
    /// </summary>
    public class ScenarioAddRequest
    {
        /// <summary>
        /// Initializes a new instance of the ScenarioAddRequest class.
        /// </summary>
        public ScenarioAddRequest()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ScenarioAddRequest class.
        /// </summary>
        public ScenarioAddRequest(IDictionary<string, string> labels = default(IDictionary<string, string>), string numOfSamples = default(string))
        {
            // Labels is stored by reference and is not copied.
            Labels = labels;
            // NumOfSamples is a string, not a number, so nothing here checks that it parses.
            NumOfSamples = numOfSamples;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "labels")]
        public IDictionary<string, string> Labels { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "numOfSamples")]
        public string NumOfSamples { get; set; }
    }
}
