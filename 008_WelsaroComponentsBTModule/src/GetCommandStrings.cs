/*
 * Lists the query commands, each starting with GET; none ends in a space, so none leaves room for
 * an appended argument.
 */
namespace Welsaro.Components.BTModule
{
    public static class GetCommandStrings
    {
        /// <summary>
        /// The class is public but every member is internal, so these strings can only be read from
        /// inside this assembly.
        /// </summary>
        internal const string NAME = "GET NAME";
        internal const string PIN = "GET PIN";
        internal const string POWER = "GET POWER";
        internal const string UART = "GET UART";
        internal const string BATTERY = "GET BATTERY";
        internal const string AUTOFEATURES = "GET AUTOFEATURES";
        internal const string VOLUME = "GET VOLUME";
        internal const string INTERFACE = "GET INTERFACE";
        internal const string ADDR = "GET ADDR";
        /// <summary>
        /// REMOTE_ADDR, REMOTE_NAME, REMOTE_INFO and REMOTE_BATTERY all begin with GET REMOTE, so a
        /// check by prefix cannot tell them apart from that start alone.
        /// </summary>
        internal const string REMOTE_ADDR = "GET REMOTE ADDR";
        internal const string REMOTE_NAME = "GET REMOTE NAME";
        internal const string REMOTE_INFO = "GET REMOTE INFO";
        internal const string REMOTE_BATTERY = "GET REMOTE BATTERY";
        internal const string FIRMWARE = "GET FIRMWARE";
        internal const string SWVERSION = "GET SWVERSION";
        internal const string HWVERSION = "GET HWVERSION";
        internal const string ARTICLE = "GET ARTICLE";
        internal const string FCC = "GET FCC";
        internal const string QDID = "GET QDID";
        internal const string HARDWARE = "GET HARDWARE";
        internal const string STATE_HFP = "GET STATE HFP";
        internal const string ROLE_HFP = "GET ROLE HFP";
        internal const string RSSI = "GET RSSI";
        internal const string LINKQUALITY = "GET LINKQUALITY";
        internal const string SIGNAL_QUALITY = "GET SIGNAL QUALITY";
    }
}
