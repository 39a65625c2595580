/*
 * Detects a tone set by frequency, duration, minimum power and power ratio; Start, CheckForTones
 * and Stop drive it, and ToneDetected signals a match.
 */
using System;

namespace Welsaro.Components.TaskFramework.Devices
{
    public interface IToneDetector
    {
        float Frequency { get; set; }
        float Duration { get; set; }
        float MinimumPower { get; set; }
        float PowerRatio { get; set; }
        event EventHandler<EventArgs> ToneDetected;
        void Start();
        void CheckForTones();
        void Stop();
    }
}
