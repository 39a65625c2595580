namespace Welsaro.Nomad.Data.LoggingSessions.Completion
{
    /// <summary>
    /// State of a channel's data completion; the RTTM cache stores it by name ("Success",
    /// "Incomplete", "Error").
    /// </summary>
    public enum DataCompleterStatus
    {
        NotStarted,
        InProgress,
        Success,
        Incomplete,
        Error
    }
}
