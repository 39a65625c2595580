using Welsaro.Components.AudioServer;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Nomad.Data.LoggingSessions.Model;

namespace Welsaro.Nomad.UplinkScoring.Model
{
    /// <summary>
    /// Settings for one scoring run; which properties must be set depends on Mode and on whether
    /// SessionFile is null.
    /// </summary>
    public class UplinkScoringConfig
    {
        #region Constructors

        public UplinkScoringConfig(bool allowP863, string pKey)
        {
            AllowP863 = allowP863;
            PKey = pKey;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Required for CreateSession Mode
        /// </summary>
        public ScoreModel ScoringModel { get; set; }

        /// <summary>
        /// Required for CreateSession Mode
        /// </summary>
        public AudioServerInfo AudioServerInfo { get; set; }

        /// <summary>
        /// Required for CreateSession Mode
        /// </summary>
        public AudioSampleRate SampleRate { get; set; }

        public UplinkScoringMode Mode { get; set; }

        /// <summary>
        /// Required for CreateSession Mode
        /// </summary>
        public string ReferenceFilePath { get; set; }

        /// <summary>
        /// Required for UseExistingSession Mode
        /// </summary>
        public LoggingSessionFile SessionFile { get; set; }

        /// <summary>
        /// Required for UseExistingSession Mode
        /// </summary>
        public LoggingSessionRepository Repository { get; set; }

        #endregion

        #region ReadOnly Properties

        /// <summary>
        /// Determines if P863 is available for scoring.
        /// </summary>
        public bool AllowP863 { get; private set; }
        /// <summary>
        /// Product key for scoring
        /// </summary>
        public string PKey { get; private set; }

        #endregion
    }
}
