using System;
using System.Runtime.InteropServices;

namespace Welsaro.Components.PTT
{
    /// <summary>
    /// Arguments of the native session callback: the device that raised the event and its error
    /// code (0 is success).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct PTTBtSrvcCBArgs
    {
        public IntPtr FromDevice;
        public int error;
    }
}
