using System;
using System.ComponentModel;

namespace Miroria.Components.Hardware.Enums
{
    [Flags]
    public enum ScoPacketType : ushort
    {
        /// <summary>
        /// The bits 0x003F allow HV1 to EV5, bits 0x0040 to 0x0200 stay clear so EDR types remain
        /// allowed, and the upper bits 0xFC00 are also set.
        /// </summary>
        Default = 0xFC3F,

        HV1MayBeUsed = 0x0001,
        HV2MayBeUsed = 0x0002,
        HV3MayBeUsed = 0x0004,
        EV3MayBeUsed = 0x0008,
        EV4MayBeUsed = 0x0010,
        EV5MayBeUsed = 0x0020,

        [Description("2-EV3 May Not Be Used")]
        TwoEV3MayNotBeUsed = 0x0040,

        [Description("3-EV3 May Not Be Used")]
        ThreeEV3MayNotBeUsed = 0x0080,

        [Description("2-EV5 May Not Be Used")]
        TwoEV5MayNotBeUsed = 0x0100,

        [Description("3-EV5 May Not Be Used")]
        ThreeEV5MayNotBeUsed = 0x0200,

        /// <summary>
        /// The packet type mask 0x549 as one value (HV1, EV3, 2-EV3 and 2-EV5 not used, bit 0x0400).
        /// </summary>
        Mask549 = 0x0549
    }
}
