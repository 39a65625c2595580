/*
 * Full description of a test template. Id, type and name are Required, while probe configurations
 * in two array forms and the scenario list are not, so any of those may be null.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Quaredex.DTO.Probe;

namespace Quaredex.DTO.TestTemplate
{
    public class TestTemplateDetailsResponse
    {
        [Required]
        public int Id { get; set; }

        [Required]
        public string TestType { get; set; }

        [Required]
        public string TestName { get; set; }

        public ProbeConfiguration[] ProbeConfigurations { get; set; }

        public NomadProbeConfiguration[] NomadProbeConfiguration { get; set; }

        public IEnumerable<TestTemplateScenarioResponse> Scenarios { get; set; }
    }
}
