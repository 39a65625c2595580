/*
 * Runs a native PESQ analysis on a reference file and a degraded audio file, and collects the
 * outputs in a Result. Each AnalyzeFile overload fills in the basic fields and picks a model value
 * from the sample rate. It then passes every score field by reference to the native Analyze entry
 * point, and ScoreCorrector.CorrectMOS classifies the outcome. An EventWaitHandle is reset on
 * entry and set on exit so another thread can wait for the analysis to finish.
 */
using System.Runtime.InteropServices;
using System.Threading;

namespace Welsaro.Components.MOS
{
    using System.IO;

    public enum SampleRate
    {
        Narrow = 8000,
        Wide = 16000
    }

    public static class Analyzer
    {
        /// <summary>
        /// Score stored in PESQ_P862_X_Corrected when the analysis throws. ScoreCorrector also
        /// writes 0 for its rejected classes, so only MosClass tells an error apart from a silent,
        /// uncorrelated or shifted file.
        /// </summary>
        public const float NullMOS = 0.0f;

        /// <summary>
        /// Analyses PESQ MOS for given files
        /// </summary>
        [DllImport("MOS.dll", EntryPoint = "Analyze")]
        static extern void Analyze(string refName, string degName, ref float PESQ, ref float PESQ_LQ, ref float PESQ_Ie,
            ref float RefSpeechActivity, ref float DegSpeechActivity,
            ref float Model,
            ref float SampleRate, ref float SymDisturbance, ref float AsymDisturbance, ref float MappedScore,
            ref float RefDC, ref float RefASL, ref float RefNoiseLevel, ref float RefRMS,
            ref float DegDC, ref float DegDASL, ref float DegDNoiseLevel, ref float DegRMS,
            ref float InsertionGain, ref float NoiseGain,
            ref float MeanDelay, ref float MinDelay, ref float MaxDelay, ref float StdDevDelay, ref float PESQ_P862_X);
        
        /// <summary>
        /// This overload records the caller's cycle number. The handle must be non-null, because
        /// Reset runs outside the try block. Once reset, Set is reached whether the analysis
        /// succeeds or throws a caught exception.
        /// </summary>
        public static void AnalyzeFile(string referenceFilePath, string degradedFilePath, SampleRate sampleRate, 
            bool correctSilence, bool correctCorrelation, bool correctDelay, 
            out Result result, int cycle, EventWaitHandle analyzeDoneSignal)
        {
            analyzeDoneSignal.Reset();
            result = new Result();
            try
            {
                // Stored as a float, 8000 or 16000, because this field goes to the native call by
                // reference like the others.
                result._sampleRate = (int)sampleRate;
                result.MosClass = MosClass.Default;
                result.FileName = Path.GetFileName(degradedFilePath);
                result.Cycle = cycle;

                // The model value is input to the native call through its ref field. A value cast
                // to SampleRate that is neither member skips the switch and leaves the float
                // default 0, the same as Narrow.
                switch (sampleRate)
                {
                    case SampleRate.Narrow:
                        result._model = 0.0f;
                        break;
                    case SampleRate.Wide:
                        result._model = 3.0f;
                        break;
                }

                // Argument order must match the native signature exactly. Every argument is a
                // float ref, so a swapped pair still compiles but fills the wrong fields.
                Analyze(referenceFilePath, degradedFilePath, ref result._pesq, ref result._pesqLQ, ref result._pesqIe,
                    ref result._refSpeechActivity, ref result._degSpeechActivity,
                    ref result._model,
                    ref result._sampleRate, ref result._symDisturbance, ref result._asymDisturbance,
                    ref result._mappedScore,
                    ref result._refDC, ref result._refASL, ref result._refNoiseLevel, ref result._refRMS,
                    ref result._degDC, ref result._degASL, ref result._degNoiseLevel, ref result._degRMS,
                    ref result._insertionGain, ref result._noiseGain,
                    ref result._meanDelay, ref result._minDelay, ref result._maxDelay, ref result._stdDevDelay, ref result._pesqP862X);

                // CorrectMOS takes correlation before silence, which is the reverse of this
                // method's parameter order.
                ScoreCorrector.CorrectMOS(correctCorrelation, correctSilence, correctDelay, ref result);
            }

            catch
            {
                // Catches any exception, including a failure to load MOS.dll. Fields already
                // written before the throw keep their values.
                result.MosClass = MosClass.Error;
                result.PESQ_P862_X_Corrected = NullMOS;
            }
            analyzeDoneSignal.Set();
        }

        /// <summary>
        /// Same flow as the overload above, except Cycle is fixed at 0.
        /// </summary>
        public static void AnalyzeFile(string referenceFilePath, string degradedFilePath, SampleRate sampleRate,
            bool correctSilence, bool correctCorrelation, bool correctDelay,
            out Result result, EventWaitHandle analyzeDoneSignal)
        {
            analyzeDoneSignal.Reset();
            result = new Result();
            try
            {
                result._sampleRate = (int)sampleRate;
                result.MosClass = MosClass.Default;
                result.FileName = Path.GetFileName(degradedFilePath);
                result.Cycle = 0;

                switch (sampleRate)
                {
                    case SampleRate.Narrow:
                        result._model = 0.0f;
                        break;
                    case SampleRate.Wide:
                        result._model = 3.0f;
                        break;
                }

                Analyze(referenceFilePath, degradedFilePath, ref result._pesq, ref result._pesqLQ, ref result._pesqIe,
                    ref result._refSpeechActivity, ref result._degSpeechActivity,
                    ref result._model,
                    ref result._sampleRate, ref result._symDisturbance, ref result._asymDisturbance,
                    ref result._mappedScore,
                    ref result._refDC, ref result._refASL, ref result._refNoiseLevel, ref result._refRMS,
                    ref result._degDC, ref result._degASL, ref result._degNoiseLevel, ref result._degRMS,
                    ref result._insertionGain, ref result._noiseGain,
                    ref result._meanDelay, ref result._minDelay, ref result._maxDelay, ref result._stdDevDelay, ref result._pesqP862X);

                ScoreCorrector.CorrectMOS(correctCorrelation, correctSilence, correctDelay, ref result);
            }

            catch
            {
                result.MosClass = MosClass.Error;
                result.PESQ_P862_X_Corrected = NullMOS;
            }
            analyzeDoneSignal.Set();
        }
    }
}
