/*
 * Lists setting commands starting with SET; all but DEFAULT end in a space so a value can follow.
 */
namespace Welsaro.Components.BTModule
{
    public static class SetCommandStrings
    {
        internal const string NAME = "SET NAME ";
        internal const string PIN = "SET PIN ";
        internal const string POWER = "SET POWER ";
        internal const string UART = "SET UART ";
        internal const string BATTERY = "SET BATTERY ";
        internal const string AUTOFEATURES = "SET AUTOFEATURES ";
        internal const string VOLUME = "SET VOLUME ";
        internal const string INTERFACE = "SET INTERFACE ";

        /// <summary>
        /// DEFAULT takes no value, so it has no trailing space and is sent as written.
        /// </summary>
        internal const string DEFAULT = "SET DEFAULT";

        internal const string PIOAUXDAC = "SET PIOAUXDAC ";
    }
}
