/*
 * Cdecl delegate through which the native adapter hands over a pointer to each of its log lines.
 */
using System;

using System.Runtime.InteropServices;

namespace Welsaro.Components.PTT
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public delegate void BtSrvcLogCallback(IntPtr logText);
}
