using System.Collections.Generic;
using Welsaro.Components.Scoring;
using Welsaro.Nomad.Data.LoggingSessions.Model;

namespace Welsaro.Nomad.BatchScoring.Core
{
    /// <summary>
    /// The settings of one batch, shared by the pages of the batch scoring wizard: which scoring
    /// algorithms the licence allows, the reference and degraded files (or the existing session),
    /// the algorithm and sample rate chosen and the output file.
    /// </summary>
    public class BatchProcessConfig
    {
        public BatchProcessConfig(LoggingSessionFile existingFile, bool allowP863, bool allowP862, bool allowP863V3)
        {
            ExistingFile = existingFile;
            AllowP863 = allowP863;
            AllowP862 = allowP862;
            AllowP863V3 = allowP863V3;
            Mode = existingFile == null ? BatchScoringMode.CREATE_NEW_FILE : BatchScoringMode.USE_EXISTING_FILE;
            DegradedFiles = new List<string>();
            ScoreModel = allowP862 ? ScoreOption.P862 : ScoreOption.P863;
            SampleRate = ScoringSampleRate.Narrowband;
        }

        public LoggingSessionFile ExistingFile { get; private set; }
        public bool AllowP862 { get; private set; }
        public bool AllowP863 { get; private set; }
        public bool AllowP863V3 { get; private set; }
        public BatchScoringMode Mode { get; set; }

        /// <summary>
        /// Licence key handed to the scoring engine.
        /// </summary>
        public string PKey { get; set; }

        public string ReferenceFileName { get; set; }
        public List<string> DegradedFiles { get; private set; }
        public ScoreOption ScoreModel { get; set; }
        public ScoringSampleRate SampleRate { get; set; }
        public string OutputFileName { get; set; }
    }
}
