/*
 * Full test detail: id, name, type, optional due date, and arrays of probe configurations,
 * scenarios and Nomad probe configurations.
 */
using System;
using Quaredex.DTO.Probe;

namespace Quaredex.DTO.Test
{
  public class TestDetailsResponse
  {
    public int Id { get; set; }

    public string Name { get; set; }

    public string Type { get; set; }

    public DateTime? DueDate { get; set; }

    public ProbeConfiguration[] ProbeConfigurations { get; set; }

    public TestScenarioResponse[] Scenarios { get; set; }
    public NomadProbeConfiguration[] NomadProbeConfigurations { get; set; }
  }
}
