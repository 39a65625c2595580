/*
 * Wraps a list of ScenarioStatus that the constructor creates empty, so callers can add entries at
 * once unless the list is reassigned to null.
 */
using System.Collections.Generic;

namespace Quaredex.DTO.Project
{
   public class ProjectSampleStatus
    {
        public List<ScenarioStatus> ScenarioStatus { get; set; }

        public ProjectSampleStatus()
        {
            ScenarioStatus = new List<ScenarioStatus>();
        }

    }
}
