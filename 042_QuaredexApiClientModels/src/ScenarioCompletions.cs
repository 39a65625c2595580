/*
 * Carries a list of CompletedScenarios items that Newtonsoft.Json reads and writes under the key
 * completedScenarios; the list stays null unless something sets it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Quaredex.Api.Client.Models
{
    public class ScenarioCompletions
    {
        public ScenarioCompletions()
        {
        }

        public ScenarioCompletions(IList<CompletedScenarios> completedScenarios = default(IList<CompletedScenarios>))
        {
            CompletedScenarios = completedScenarios;
        }

        [JsonProperty(PropertyName = "completedScenarios")]
        public IList<CompletedScenarios> CompletedScenarios { get; set; }
    }
}
