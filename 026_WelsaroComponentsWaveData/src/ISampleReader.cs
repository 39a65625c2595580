namespace Welsaro.Components.WaveData
{
    /// <summary>
    /// A source of sample blocks. ReadSamples fills the whole block and returns false once no
    /// block is left.
    /// </summary>
    public interface ISampleReader
    {
        bool ReadSamples(short[] samples);
        bool ReadSamples(int[] samples);
        void Close();
    }
}
