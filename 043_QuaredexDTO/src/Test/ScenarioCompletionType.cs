namespace Quaredex.DTO.Test
{
    /// <summary>
    /// This enum describes how to determine when the test is complete. It enables multiple types of completion criteria.
    /// </summary>
    public enum ScenarioCompletionType
    {
        /// <summary>
        /// This is the old way. The test is qualified as complete when we have captured any amount (0 or more) any
        /// possible combination of quality metrics. Network BW is considered to be a quality metric.
        /// </summary>
        HasAnyData = 1,
        /// <summary>
        /// This establishes the minimum number of metrics with which the test must capture any number (0 or more).
        /// The metrics can be any combination of quality metrics, excluding network BW.
        /// </summary>
        NumMetrics = 2
    }
}
