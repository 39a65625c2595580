using System;
using System.Runtime.InteropServices;

namespace Welsaro.Components.PTT
{
    /// <summary>
    /// A PTT handset as the native adapter library passes it; the layout must match the native
    /// structure (Bluetooth address, 40 UTF-16 name characters, role).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct PTTBtSrvcDevice
    {
        public long Address;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public UInt16[] Name;

        public BT_SRVC_TYPE Role;
    }
}
