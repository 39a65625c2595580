/*
 * Holds everything one analysis produces: the raw native outputs, the file name and cycle they
 * belong to, and the classification and corrected score derived from them. Analyzer fills the
 * internal fields through the native call, and ScoreCorrector or Analyzer's error path sets
 * MosClass and the corrected score. Outside the assembly, every value is read-only.
 */
namespace Welsaro.Components.MOS
{
    public class Result
    {
        /// <summary>
        /// These are plain fields rather than auto-properties so that Analyzer can pass each one by
        /// ref to the native call. Any field the call does not write stays 0.
        /// </summary>
        internal float _pesq;
        internal float _pesqLQ;
        internal float _pesqIe;
        internal float _refSpeechActivity;
        internal float _degSpeechActivity;
        internal float _model;
        /// <summary>
        /// Float rather than int to match the native signature. Analyzer stores 8000 or 16000 here
        /// before the call.
        /// </summary>
        internal float _sampleRate;
        internal float _symDisturbance;
        internal float _asymDisturbance;
        internal float _mappedScore;
        internal float _pesqP862X;
        internal float _refDC;
        internal float _refASL;
        internal float _refNoiseLevel;
        internal float _refRMS;
        internal float _degDC;
        internal float _degASL;
        internal float _degNoiseLevel;
        internal float _degRMS;
        internal float _insertionGain;
        internal float _noiseGain;
        internal float _meanDelay;
        internal float _minDelay;
        internal float _maxDelay;
        internal float _stdDevDelay;
        
        public string FileName { get; internal set; }
        public int Cycle { get; internal set; }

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
        /// Equals PESQ_P862_X when MosClass ends as Default, and 0 for Silent, Uncorrelated,
        /// Shifted and Error.
        /// </summary>
        public float PESQ_P862_X_Corrected { get; internal set; }

        public MosClass MosClass { get; internal set; }

        public bool OverdriveFlag { get; internal set; }
    }
}
