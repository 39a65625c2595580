namespace Welsaro.Nomad.AutoLevelAssist.Model
{
    /// <summary>
    /// The results of one channel's auto-level assist run.
    /// </summary>
    public class AutoLevelAssistResult
    {
        public AutoLevelAssistResult(AutoLevelAssistChannel channel)
        {
            Channel = channel;
        }

        public AutoLevelAssistChannel Channel { get; private set; }
    }
}
