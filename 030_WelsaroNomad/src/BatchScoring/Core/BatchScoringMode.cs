namespace Welsaro.Nomad.BatchScoring.Core
{
    /// <summary>
    /// What a batch scores: a new list of degraded files into a new output file, or the recorded
    /// files of an existing logging session.
    /// </summary>
    public enum BatchScoringMode
    {
        CREATE_NEW_FILE,
        USE_EXISTING_FILE
    }
}
