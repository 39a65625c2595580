/*
 * Per-test scenario counts (completed, reviewed, total) with test and scenario ids, test name and
 * device label.
 */
namespace Quaredex.DTO.Test
{
  public class TestsScenarioResponse
  {
    public int TestID { get; set; }

    public int SceanrioID { get; set; }

    public string TestName { get; set; }

    public int CompletedScenarios { get; set; }

    public int ReviewedScenarios { get; set; }

    public int TotalScenarios { get; set; }

    public string DeviceLabel { get; set; }
  }
}
