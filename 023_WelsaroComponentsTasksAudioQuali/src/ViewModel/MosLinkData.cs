namespace Welsaro.Components.Tasks.AudioQuality.ViewModel
{
    /// <summary>One point of a channel's line in the all-channels MOS chart.</summary>
    public class MosLinkData
    {
        public MosLinkData(uint cycle, float score)
        {
            Cycle = cycle;
            Score = score;
        }

        public uint Cycle { get; private set; }

        public float Score { get; private set; }
    }
}
