namespace Welsaro.Nomad.Data.IPAnalytics
{
    /// <summary>
    /// State of a capture file's analysis (IpData.Status).
    /// </summary>
    public enum AnalysisStatus
    {
        Unstarted,
        Analyzing,
        Success,
        Invalid
    }
}
