namespace Welsaro.Components.WaveData.Classes
{
    /// <summary>
    /// The format tag of a WAV file's fmt chunk.
    /// </summary>
    public enum CompressionCode
    {
        Unknown = 0,
        PCM = 1,
        ADPCM = 2,
        IEEEFloat = 3,
        ALaw = 6,
        MuLaw = 7,
        GSM610 = 0x31,
        MPEG = 0x50,
        Extensible = 0xFFFE
    }
}
