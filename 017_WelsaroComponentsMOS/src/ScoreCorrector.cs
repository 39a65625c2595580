/*
 * Classifies an analysis result and derives its corrected MOS. The first enabled check that
 * matches zeroes the score; otherwise the raw PESQ_P862_X passes through unchanged.
 */
using System;

namespace Welsaro.Components.MOS
{
    public enum MosClass
    {
        Default,
        Silent,
        Shifted,
        Uncorrelated,
        Error
    }

    public static class ScoreCorrector
    {
        public static float CorrectMOS(bool checkCorrelation, bool checkSilence, bool checkDelay, ref Result result)
        {
            float tmpScore;
            // Checks run in order and the first match wins. With all checks enabled, DegASL -50
            // and MaxDelay 2.0 give Silent, not Shifted.
            if (checkSilence && result.DegASL <= -47)
            {
                result.MosClass = MosClass.Silent;
                tmpScore = 0f;
            }
            else if (checkCorrelation && result.DegSpeechActivity >= 0.99f)
            {
                result.MosClass = MosClass.Uncorrelated;
                tmpScore = 0f;
            }
            else if (checkDelay && Math.Abs(result.MaxDelay) > 1.5)
            {
                result.MosClass = MosClass.Shifted;
                tmpScore = 0f;
            }
            else
            {
                result.MosClass = MosClass.Default;
                tmpScore = result.PESQ_P862_X;
            }

            result.PESQ_P862_X_Corrected = tmpScore;

            return tmpScore;
        }
    }
}
