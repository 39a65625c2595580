using System.Collections.Generic;

namespace Quaredex.DTO.Test
{
  /// <summary>
  /// Summary object for a completed scenario
  /// </summary>
  public class TestScenarioSummary
  {
    /// <summary>
    /// The Id of the test the scenario was generated from
    /// </summary>
    public int testId { get; set; }
    /// <summary>
    /// The name of the test the scenario was generated from
    /// </summary>
    public string testName { get; set; }
    /// <summary>
    /// The Type of test the test the scenario was generated from
    /// </summary>
    public string testType { get; set; }
    /// <summary>
    /// Dictionary of labels attached to the scenario
    /// </summary>
    public Dictionary<string, string> scenarioLabels { get; set; }
    /// <summary>
    /// If the scenario is completed
    /// </summary>
    /// <remarks>Currently we only support retrieving summaries for completed scenarios so this should always be true.</remarks>
    public bool scenarioIsCompleted { get; set; }
  }
}
