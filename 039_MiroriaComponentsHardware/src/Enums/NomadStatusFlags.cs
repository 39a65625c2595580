/*
 * Bit flags for a Nomad status word: InFull, OutEmpty, over-range on channels 1 to 4, HighSpeed
 * and BTAudioLink; no member uses 0x40.
 */
using System;

namespace Miroria.Components.Hardware.Enums
{
    [Flags]
    public enum NomadStatusFlags
    {
        None          = 0x00000000,
        InFull        = 0x00000001,
        OutEmpty      = 0x00000002,
        Ch1OverRange  = 0x00000004,
        Ch2OverRange  = 0x00000008,
        Ch3OverRange  = 0x00000010,
        Ch4OverRange  = 0x00000020,
        HighSpeed     = 0x00000080,
        BTAudioLink   = 0x00010000
    }
}
