/*
 * Applies the same three optional checks as the P.862 corrector to a P.863 detail message,
 * replacing its score with 0 when one fails. Checks run in the order silence, correlation, delay;
 * the first failing one is logged and decides the classification. The message object is modified
 * in place through its Score and Classification properties and nothing is returned.
 */
namespace Welsaro.Components.Scoring.P863
{
    using System;
    using log4net;
    using Welsaro.Components.Messages;

    public static class P863ScoreCorrector
    {
        private const float CORRELATION_THRESHOLD = 0.99f;
        private const float SILENCE_THRESHOLD = -47f;
        /// <summary>
        /// Score written when a check fails.
        /// </summary>
        private const float CORRECTED_MOS_VALUE = 0f;

        private static ILog LogTo = LogManager.GetLogger($"{typeof(P863ScoreCorrector).Name} ");

        /// <summary>
        /// Performs silence, correlation and delay checks. If any check fails, then the MOS value is set to 0
        /// </summary>
        /// <param name="checkCorrelation"></param>
        /// <param name="checkSilence"></param>
        /// <param name="checkDelay"></param>
        /// <param name="delayThresholdSeconds"></param>
        /// <param name="result"></param>        
        public static void CorrectMOS(bool checkCorrelation, bool checkSilence, bool checkDelay, float delayThresholdSeconds,
            P863DetailResultMessage result)
        {
            var mos = result.MOSLQO;

            AudioClassification classification = AudioClassification.Normal;
            // Delay is the larger magnitude of the max and min delays, converted from milliseconds
            // to seconds; e.g. MaxDelayMS 120 and MinDelayMS -300 give max(0.12, 0.3) = 0.3 s.
            var delay = GetDelay(result.MaxDelayMS);
            delay = Math.Max(delay, GetDelay(result.MinDelayMS));

            if (checkSilence && result.DegLeveldBov <= SILENCE_THRESHOLD)
            {
                LogTo.WarnFormat("P863 Silence Threshold Exceeded: {0:F2} dB, {1:F2} dB", result.DegLeveldBov, SILENCE_THRESHOLD);
                classification = AudioClassification.Silence;
                mos = CORRECTED_MOS_VALUE;
            }
            else if (checkCorrelation && result.DegActiveSpeechRatio >= CORRELATION_THRESHOLD)
            {
                LogTo.WarnFormat("P863 Correlation Threshold Exceeded: {0:F2}, {1:F2}", result.DegActiveSpeechRatio, CORRELATION_THRESHOLD);
                classification = AudioClassification.Shifted;
                mos = CORRECTED_MOS_VALUE;
            }
            else if (checkDelay && delay > delayThresholdSeconds)
            {
                LogTo.WarnFormat("P863 Delay Threshold Exceeded: {0:F2} s, {1:F2} s", delay, delayThresholdSeconds);
                classification = AudioClassification.Shifted;
                mos = CORRECTED_MOS_VALUE;
            }
            else
            {
                classification = AudioClassification.Normal;
                mos = result.MOSLQO;
            }

            result.Score = mos;
            result.Classification = classification;
        }

        /// <summary>
        /// Sign is dropped so that negative delays count by their size: -250 ms becomes 0.25 s.
        /// </summary>
        private static float GetDelay(float delayMS)
        {
            return Math.Abs(delayMS) / 1000f;
        }
    }
}
