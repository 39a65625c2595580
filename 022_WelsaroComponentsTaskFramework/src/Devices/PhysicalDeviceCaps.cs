/*
 * Bit flags, so capabilities combine, e.g. AudioQuality | Bluetooth = 5; None is 0.
 */
using System;

namespace Welsaro.Components.TaskFramework.Devices
{
    [Flags]
    public enum PhysicalDeviceCaps
    {
        None = 0,
        AudioQuality = 1,
        CallControl = 2,
        Bluetooth = 4
    }
}
