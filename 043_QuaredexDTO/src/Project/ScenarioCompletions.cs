/*
 * Wraps a list of CompletedScenarios that the constructor creates empty, so callers can add
 * entries without a null check.
 */
using System.Collections.Generic;

namespace Quaredex.DTO.Project
{
    public class ScenarioCompletions
    {
        public List<CompletedScenarios> CompletedScenarios { get; set; }

        public ScenarioCompletions()
        {
            CompletedScenarios = new List<CompletedScenarios>();
        }

    }

}
