/*
 * Bit flags for channels 1 to 6 reporting a hangup; Ch1Hangup | Ch3Hnagup gives 0x05.
 */
using System;

namespace Miroria.Components.Hardware.Enums
{
    [Flags]
    public enum NomadHangupFlags
    {
        None = 0x0000,
        Ch1Hangup = 0x0001,
        Ch2Hnagup = 0x0002,
        Ch3Hnagup = 0x0004,
        Ch4Hangup = 0x0008,
        Ch5Hangup = 0x0010,
        Ch6Hangup = 0x0020
    }
}
