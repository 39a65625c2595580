namespace Welsaro.Components.Scoring.P862
{
    /// <summary>
    /// Default is a score kept as analysed; Error a failed analysis; the others are set by
    /// P862ScoreCorrector when a check zeroes the score.
    /// </summary>
    public enum P862MOSClassification
    {
        Default,
        Error,
        Shifted,
        Uncorrelated,
        Silent
    }
}
