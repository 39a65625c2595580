// Part of the stand-ins for dtmfout.exe and dtmfscan.exe, the DTMF tools that
// Welsaro.Components.DTMFDetector.Model runs: the keypad and the command-line options they share.
namespace Dtmf
{
    internal static class Keypad
    {
        /// <summary>
        /// Keys row by row: key i sounds Rows[i / 4] with Columns[i % 4].
        /// </summary>
        internal const string Keys = "123A456B789C*0#D";
        internal static readonly double[] Rows = { 697, 770, 852, 941 };
        internal static readonly double[] Columns = { 1209, 1336, 1477, 1633 };

        internal static string Option(string[] args, string name, string defaultValue)
        {
            int index = System.Array.IndexOf(args, name);
            return index >= 0 && index + 1 < args.Length ? args[index + 1] : defaultValue;
        }
    }
}
