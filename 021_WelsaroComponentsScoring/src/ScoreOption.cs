namespace Welsaro.Components.Scoring
{
    /// <summary>
    /// Scoring algorithm offered for batch scoring: PESQ, POLQA and POLQA version 3.
    /// </summary>
    public enum ScoreOption
    {
        P862,
        P863,
        P863V3
    }
}
