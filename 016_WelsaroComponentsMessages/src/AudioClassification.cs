/*
 * Audio result classes: the three evaluation classes plus Error and NA.
 */
namespace Welsaro.Components.Messages
{
    public enum AudioClassification
    {
        Normal,
        Shifted,
        Silence,
        Error,
        NA
    }
}
