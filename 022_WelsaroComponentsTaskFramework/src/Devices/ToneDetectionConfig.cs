/*
 * Four float settings for detecting a tone; each is zero until set.
 */
namespace Welsaro.Components.TaskFramework.Devices
{
    public class ToneDetectionConfig
    {
        public float FrequencyHz { get; set; }
        public float DurationMs { get; set; }
        public float MinPowerdB { get; set; }
        public float MinRatio { get; set; }
    }
}
