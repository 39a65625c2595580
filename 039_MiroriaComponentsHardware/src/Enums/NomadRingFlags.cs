/*
 * Bit flags for channels 1 to 6 that are ringing; Ch2Ringing | Ch6Ringing gives 0x22.
 */
using System;

namespace Miroria.Components.Hardware.Enums
{
    [Flags]
    public enum NomadRingFlags
    {
        None = 0x00,
        Ch1Ringing = 0x01,
        Ch2Ringing = 0x02,
        Ch3Ringing = 0x04,
        Ch4Ringing = 0x08,
        Ch5Ringing = 0x10,
        Ch6Ringing = 0x20
    }

}
