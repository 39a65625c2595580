/*
 * Cdecl delegate that the native adapter calls with each session event and its argument block.
 */
using System.Runtime.InteropServices;

namespace Welsaro.Components.PTT
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public delegate void BtSrvcCallback(BT_EVENT_ID eventId, PTTBtSrvcCBArgs args);
}
