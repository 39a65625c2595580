/*
 * Three audio evaluation classes, which AudioClassification repeats before adding Error and NA.
 */
namespace Welsaro.Components.Messages
{
    public enum AudioEvaluationClassification
    {
        Normal,
        Shifted,
        Silence
    }
}
