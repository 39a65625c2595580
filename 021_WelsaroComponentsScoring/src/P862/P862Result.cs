/*
 * Holds one P.862 analysis outcome: plain float fields that the native analyzer in P862Analyzer
 * fills through ref arguments, each exposed as a read-only property. Fields are used instead of
 * auto-properties because C# cannot pass a property by ref. The file name, cycle, corrected score
 * and classification have internal setters, so only code in this assembly, namely the analyzer and
 * P862ScoreCorrector, can change them after creation.
 */
namespace Welsaro.Components.Scoring.P862
{
    public class P862Result
    {
        /// <summary>
        /// Internal so the analyzer in this assembly can pass them by ref; outside callers see them
        /// only through the getters below.
        /// </summary>
        internal float _asymDisturbance;
        internal float _degASL;
        internal float _degDC;
        internal float _degNoiseLevel;
        internal float _degRMS;
        internal float _degSpeechActivity;
        internal float _insertionGain;
        internal float _mappedScore;
        internal float _maxDelay;
        internal float _meanDelay;
        internal float _minDelay;
        /// <summary>
        /// Seeded by the analyzer (0 for narrowband, 3 for wideband) before the native call reads
        /// it.
        /// </summary>
        internal float _model;
        internal float _noiseGain;
        internal float _pesq;
        internal float _pesqIe;
        internal float _pesqLQ;
        /// <summary>
        /// Uncorrected score; P862ScoreCorrector starts from this value and copies it into
        /// PESQ_P862_X_Corrected when every enabled check passes.
        /// </summary>
        internal float _pesqP862X;
        internal float _refASL;
        internal float _refDC;
        internal float _refNoiseLevel;
        internal float _refRMS;
        internal float _refSpeechActivity;
        /// <summary>
        /// Stored as float because it is passed by ref float, although the analyzer seeds it from
        /// an integer cast of the configured rate.
        /// </summary>
        internal float _sampleRate;
        internal float _stdDevDelay;
        internal float _symDisturbance;

        public string FileName { get; internal set; }
        public uint Cycle { get; internal set; }
        public float PESQ => _pesq;
        public float PESQ_LQ => _pesqLQ;
        public float PESQ_Ie => _pesqIe;
        public float RefSpeechActivity => _refSpeechActivity;
        public float DegSpeechActivity => _degSpeechActivity;
        public float Model => _model;
        public float SampleRate => _sampleRate;
        public float SymDisturbance => _symDisturbance;
        public float AsymDisturbance => _asymDisturbance;
        public float MappedScore => _mappedScore;
        public float RefDC => _refDC;
        public float RefASL => _refASL;
        public float RefNoiseLevel => _refNoiseLevel;
        public float RefRMS => _refRMS;
        public float DegDC => _degDC;
        public float DegASL => _degASL;
        public float DegNoiseLevel => _degNoiseLevel;
        public float DegRMS => _degRMS;
        public float InsertionGain => _insertionGain;
        public float NoiseGain => _noiseGain;
        public float MeanDelay => _meanDelay;
        public float MinDelay => _minDelay;
        public float MaxDelay => _maxDelay;
        public float StdDevDelay => _stdDevDelay;
        public float PESQ_P862_X => _pesqP862X;
        /// <summary>
        /// Either the raw score, 0 after a failed check, or NullMOS when analysis could not run.
        /// </summary>
        public float PESQ_P862_X_Corrected { get; internal set; }
        public P862MOSClassification MosClassification { get; internal set; }
        public bool OverdriveFlag { get; internal set; }
    }
}
