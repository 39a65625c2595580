/*
 * Logging hook that does nothing; its calls compile only in DEBUG builds.
 */
using System.Diagnostics;
namespace Welsaro.Components.GPS {
    internal static class DebugConsole {
        [Conditional("DEBUG")]
        internal static void WriteLine(string Message) { }
    }
}
