/*
 * Debug write hook: calls compile away without DEBUG, and the body is empty anyway.
 */
using System.Diagnostics;

namespace Welsaro.Nomad.Logging
{
    internal static class DebugConsole
    {
        #region Methods

        [Conditional("DEBUG")]
        internal static void WriteLine(string Message)
        {
        }

        #endregion
    }
}
