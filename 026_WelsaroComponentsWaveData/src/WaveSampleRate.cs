namespace Welsaro.Components.WaveData
{
    /// <summary>
    /// Sample rates; each value is the rate in hertz, so the rate read from a header parses into
    /// its member.
    /// </summary>
    public enum WaveSampleRate
    {
        Rate8K = 8000,
        Rate16K = 16000,
        Rate32K = 32000,
        Rate48K = 48000
    }
}
