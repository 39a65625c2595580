using System;

namespace Welsaro.Components.TaskFramework.Tasks
{
    /// <summary>
    /// Flags that determine characteristics of the inherited task.
    /// </summary>
    [Flags]
    public enum TaskFlags
    {
        /// <summary>
        /// The inherited task is part of a call performance test
        /// </summary>
        CallPerformance = 1 << 0,
        /// <summary>
        /// The inherited task uses two mobile phones
        /// </summary>
        MobileToMobile = 1 << 1,
        /// <summary>
        /// The inherited task uses a mobile phone as the caller
        /// </summary>
        MobileOriginated = 1 << 2,
        /// <summary>
        /// The inherited task uses a mobile phone as the receiver
        /// </summary>
        MobileTerminated = 1 << 3,
        /// <summary>
        /// The inherited task does voice quality testing
        /// </summary>
        VoiceQuality = 1 << 4,
        /// <summary>
        /// The inherited task uses/takes over a mobile phone
        /// </summary>
        Mobile = 1 << 5,
        /// <summary>
        /// The inherited task uses/takes over the base station
        /// </summary>
        Base = 1 << 6,
        /// <summary>
        /// The inherited task uses full-duplex base-station
        /// </summary>
        Duplex = 1 << 7,
        /// <summary>
        /// The inherited task uses base-station source only
        /// </summary>
        Source = 1 << 8,
        /// <summary>
        /// The inherited task uses base-station record only
        /// </summary>
        Record = 1 << 9,
        /// <summary>
        /// The inherited task uses a delay
        /// </summary>
        Delay = 1 << 10,

        /// <summary>
        /// These continue the bit sequence at 2048, 4096 and 8192, so the next free bit is 1
        /// &lt;&lt; 14; combined flags add up, e.g. CallPerformance | MobileOriginated is 5.
        /// </summary>
        Dialer = 1 << 11,
        PushToTalk = 1 << 12,
        LandLine = 1 << 13
    }
}
