/*
 * Scores a degraded audio file against a reference by passing both paths to a native cdecl
 * function in MOS.dll, which writes 25 float measurements straight into a P862Result's fields
 * through ref arguments. AnalyzeFile first seeds the result from the ScoreConfig, calls the native
 * analyzer only when the degraded file exists, and then hands the filled result to
 * P862ScoreCorrector, which sets the classification and corrected score. A missing file or any
 * exception does not propagate; the caller instead receives a result with Error classification and
 * NullMOS as the corrected score.
 */
using System.IO;
using System.Runtime.InteropServices;

namespace Welsaro.Components.Scoring.P862
{
    /// <summary>
    /// P862 Wrapper for ITU-T's Analyzer
    /// </summary>
    public static class P862Analyzer
    {
        /// <summary>
        /// Corrected score reported whenever analysis cannot run or throws.
        /// </summary>
        public const float NullMOS = 0.0f;

        #region Analyzer ITU-T Wrapper

        /// <summary>
        /// Arguments are positional, so their order must match the native export exactly; strings
        /// marshal as ANSI by default and each ref float passes the address of one result field.
        /// </summary>
        [DllImport("MOS.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Analyze(string refName, string degName, ref float PESQ, ref float PESQ_LQ,
            ref float PESQ_Ie, ref float RefSpeechActivity, ref float DegSpeechActivity,
            ref float Model, ref float SampleRate, ref float SymDisturbance, ref float AsymDisturbance,
            ref float MappedScore, ref float RefDC, ref float RefASL, ref float RefNoiseLevel, ref float RefRMS,
            ref float DegDC, ref float DegDASL, ref float DegDNoiseLevel, ref float DegRMS,
            ref float InsertionGain, ref float NoiseGain, ref float MeanDelay, ref float MinDelay, ref float MaxDelay,
            ref float StdDevDelay, ref float PESQ_P862_X);

        #endregion

        /// <summary>
        /// Primary function to score an audio file.
        /// </summary>
        /// <errors>
        /// Any error during scoring returns a default P862 Result with Error Classification and 
        /// an MOS value of NullMOS.
        /// </errors>
        /// <param name="config"></param>
        /// <returns></returns>
        public static P862Result AnalyzeFile(ScoreConfig config)
        {
            var result = new P862Result();
            try
            {
                // Sample rate and model go in as ref, so the native code reads them as inputs and
                // may overwrite them.
                result._sampleRate = (int) config.SampleRate;
                result.MosClassification = P862MOSClassification.Default;
                result.FileName = Path.GetFileName(config.DegFilePath);
                result.Cycle = config.CycleNumber;
                // Any other enum value leaves _model at its default 0, the same as narrowband.
                switch (config.SampleRate)
                {
                    case ScoringSampleRate.Narrowband:
                        result._model = 0.0f;
                        break;
                    case ScoringSampleRate.Wideband:
                        result._model = 3.0f;
                        break;
                }

                // Only the degraded path is checked here; the reference path is passed to the
                // native call as given.
                if (!string.IsNullOrEmpty(config.DegFilePath) && File.Exists(config.DegFilePath))
                {
                    Analyze(config.RefFilePath, config.DegFilePath, ref result._pesq, ref result._pesqLQ,  ref result._pesqIe, ref result._refSpeechActivity, ref result._degSpeechActivity, ref result._model, ref result._sampleRate, ref result._symDisturbance,
                        ref result._asymDisturbance, ref result._mappedScore, ref result._refDC, ref result._refASL, ref result._refNoiseLevel, ref result._refRMS, ref result._degDC, ref result._degASL, ref result._degNoiseLevel, ref result._degRMS, ref result._insertionGain,
                        ref result._noiseGain, ref result._meanDelay,
                        ref result._minDelay, ref result._maxDelay, ref result._stdDevDelay, ref result._pesqP862X);

                    // Runs only after a successful native call, overwriting the Default
                    // classification with Silent, Uncorrelated, Shifted or Default.
                    P862ScoreCorrector.CorrectMOS(config.CorrectCorrelation, config.CorrectSilence, config.CorrectDelay,
                        config.DelayThresholdSeconds, ref result);
                }
                else
                {
                    result.PESQ_P862_X_Corrected = NullMOS;
                    result.MosClassification = P862MOSClassification.Error;
                }
            }
            catch
            {
                // Also reached if MOS.dll cannot be loaded; fields written before the exception
                // keep their values.
                result.MosClassification = P862MOSClassification.Error;
                result.PESQ_P862_X_Corrected = NullMOS;
            }

            return result;
        }
    }
}
