namespace Welsaro.Components.Scoring
{
    /// <summary>
    /// Values are the rates in hertz; P862Analyzer casts them straight into the result's sample-rate
    /// field before the native call.
    /// </summary>
    public enum ScoringSampleRate
    {
        Narrowband = 8000,
        Wideband = 16000
    }
}
