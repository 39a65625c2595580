/*
 * Applies three optional plausibility checks to a filled P.862 result and zeroes the score when
 * one fails. Checks run in a fixed order (silence, then correlation, then delay) and only the
 * first failing one is logged at Warn level and decides the classification. The chosen score is
 * both written to PESQ_P862_X_Corrected and returned.
 */
namespace Welsaro.Components.Scoring.P862
{
    using System;
    using log4net;    

    public static class P862ScoreCorrector
    {
        /// <summary>
        /// Compared with DegSpeechActivity using &gt;=, so a value of exactly 0.99 already counts
        /// as failing.
        /// </summary>
        private const float CORRELATION_THRESHOLD = 0.99f;
        private const float SILENCE_THRESHOLD = -47f;

        private static ILog LogTo = LogManager.GetLogger($"{typeof(P862ScoreCorrector).Name} ");


        /// <summary>
        /// Performs silence, correlation and delay checks. If any check fails, then the MOS value is corrected.
        /// </summary>
        /// <param name="checkCorrelation"></param>
        /// <param name="checkSilence"></param>
        /// <param name="checkDelay"></param>
        /// <param name="delayThresholdSeconds"></param>
        /// <param name="result"></param>
        public static float CorrectMOS(bool checkCorrelation, bool checkSilence, bool checkDelay, float delayThresholdSeconds,
            ref P862Result result)
        {
            var mos = result.PESQ_P862_X;
            // Absolute MaxDelay is compared directly with the threshold in seconds; unlike the
            // P.863 corrector, no unit conversion is applied here.
            var delay = Math.Abs(result.MaxDelay);

            // Silence wins over the other checks: with DegASL at -50 dB (<= -47) the result is
            // Silent and 0 even if correlation and delay would also fail.
            if (checkSilence && result.DegASL <= SILENCE_THRESHOLD)
            {
                LogTo.WarnFormat("P862 Silence Threshold Exceeded: {0:F2} dB, {1:F2} dB", result.DegASL, SILENCE_THRESHOLD);
                result.MosClassification = P862MOSClassification.Silent;
                mos = 0;
            }
            else if (checkCorrelation && result.DegSpeechActivity >= CORRELATION_THRESHOLD)
            {
                LogTo.WarnFormat("P862 Correlation Threshold Exceeded: {0:F2}, {1:F2}", result.DegSpeechActivity, CORRELATION_THRESHOLD);
                result.MosClassification = P862MOSClassification.Uncorrelated;
                mos = 0;
            }
            else if (checkDelay && delay > delayThresholdSeconds)
            {
                LogTo.WarnFormat("P862 Delay Threshold Exceeded: {0:F2} s, {1:F2} s", delay, delayThresholdSeconds);
                result.MosClassification = P862MOSClassification.Shifted;
                mos = 0;
            }
            else
            {
                // Classification is reset to Default explicitly, since the caller may have set
                // another value beforehand.
                result.MosClassification = P862MOSClassification.Default;
                mos = result.PESQ_P862_X;
            }

            result.PESQ_P862_X_Corrected = mos;
            return mos;
        }
    }
}
