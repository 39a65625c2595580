using Welsaro.Components.AudioServer;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.MVVM.Classes;


namespace Welsaro.Nomad.UplinkScoring.Model
{
    /// <summary>
    /// Data that client needs
    /// to fetch and process downloaded data.
    /// </summary>
    public class ChannelDownloadConfig
    {
        /// <summary>
        /// The lock is created once per instance and never replaced, so all code sharing one config
        /// locks the same object.
        /// </summary>
        public ChannelDownloadConfig()
        {
            ScoringLock = new object();
        }

        /// <summary>
        /// Used for non-blocking scoring.
        /// </summary>
        public object ScoringLock { get; private set; }

        /// <summary>
        /// Directory into which all files will be downloaded.
        /// </summary>
        public string BaseDownloadDirectory { get; set; }

        /// <summary>
        /// File path of reference being used for scoring.
        /// </summary>
        public string ReferenceFilePath { get; set; }


        /// <summary>
        /// PKey being used for scoring.
        /// </summary>
        public string PKey { get; set; }
    }
}
