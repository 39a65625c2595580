/*
 * Provides an empty WriteLine whose call sites are dropped unless DEBUG is defined.
 */
using System.Diagnostics;

namespace Welsaro.Components.BTModule
{
    public static class DebugConsole
    {
        [Conditional("DEBUG")]
        public static void WriteLine(string Message)
        {
        }
    }
}
