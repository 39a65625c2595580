/*
 * Holds the fixed command and reply prefixes of the device's text protocol. MessageParser looks
 * for the event and get strings with a substring test on the whole uppercased line, so they are
 * kept in uppercase and may match anywhere in it. The DO and SET strings are command texts, and
 * those ending in a space expect an argument appended after them.
 */
namespace Welsaro.Components.F2M.Strings
{
    /// <summary>
    /// Command lines; a trailing space marks one that takes an argument.
    /// </summary>
    public static class DoCommandStrings
    {
        internal const string POWER_ON = "DO POWER ON";
        internal const string POWER_OFF = "DO POWER OFF";
        internal const string POWER_AG = "DO POWER AG";
        internal const string POWER_HS = "DO POWER HS";
        internal const string PAIR_ON = "DO PAIR ON";
        internal const string PAIR_OFF = "DO PAIR OFF";
        internal const string DISCOVER_ON = "DO DISCOVER ON";
        internal const string DISCOVER_OFF = "DO DISCOVER OFF";
        internal const string RESET = "DO RESET";
        /// <summary>
        /// Ends in a space so the address can be appended directly.
        /// </summary>
        internal const string CONNECT_HFP_ADDR_X = "DO CONNECT HFP ADDR ";
        internal const string CONNECT_HFP_ANY = "DO CONNECT HFP ANY";
        internal const string CONNECT_HFP_LAST = "DO CONNECT HFP LAST";
        internal const string CONNECT_HFP_SAME = "DO CONNECT HFP SAME";
        internal const string CONNECT_SPP_ADDR_X = "DO CONNECT SPP ADDR ";
        internal const string CONNECT_SPP_LAST = "DO CONNECT SPP LAST";
        internal const string CONNECT_SPP_SAME = "DO CONNECT SPP SAME";
        internal const string CONNECT_HFP = "DO CONNECT HFP";
        internal const string DISCONNECT_HFP = "DO DISCONNECT HFP";
        internal const string DISCONNECT_SPP = "DO DISCONNECT SPP";
        internal const string SEND_X = "DO SEND X";
        /// <summary>
        /// Ends in a space so its argument can follow.
        /// </summary>
        internal const string SC_0_255 = "DO SC ";
        internal const string VOL_PLUS = "DO VOL +";
        internal const string VOL_MINUS = "DO VOL -";
        internal const string VOL_MG = "DO VOL MG";
        internal const string VOL_SG = "DO VOL SG";
        internal const string ANSWER = "DO ANSWER";
        internal const string REJECT = "DO REJECT";
        internal const string HANGUP = "DO HANGUP";
        internal const string CALL_LAST = "DO CALL LAST";
        internal const string CALL_VOICE = "DO CALL VOICE";
        /// <summary>
        /// The number is appended after the trailing space.
        /// </summary>
        internal const string CALL_NUMBER = "DO CALL NUMBER ";
        internal const string TRANSFER = "DO TRANSFER";
        internal const string LIST_SUBSCRIBER_NUMBERS = "DO LIST SUBSCRIBER NUMBERS";
    }

    /// <summary>
    /// MessageParser tests only some of these; any string it uses must be uppercase, since lines
    /// are uppercased before matching.
    /// </summary>
    internal static class EventStrings
    {
        /// <summary>
        /// A line with this text also contains BATTERY, so the parser's BATTERY test catches it.
        /// </summary>
        internal const string BATTERY_READING = "EVENT BATTERY READING";
        internal const string BATTERY = "EVENT BATTERY";
        internal const string STATE = "EVENT STATE";
        internal const string WA_STARTUP = "EVENT WA STARTUP";
        internal const string READY = "EVENT READY";
        internal const string POWER = "EVENT POWER";
        internal const string PAIR = "EVENT PAIR";
        /// <summary>
        /// Contains PAIR, so the parser's PAIR test catches these lines too.
        /// </summary>
        internal const string PAIRED = "EVENT PAIRED";
        internal const string VOL = "EVENT VOL";
        internal const string CALLER_ID_ENABLED = "EVENT CALLER ID";
        internal const string REMOTE_SIGNAL_STRENGTH = "EVENT REMOTE SIGNAL STRENGTH";
        internal const string REMOTE_BATTERY_CHARGE = "EVENT REMOTE BATTERY CHARGE";
        internal const string REMOTE_SERVICE = "EVENT REMOTE SERVICE";
        internal const string REMOTE_MG = "EVENT REMOTE MG";
        internal const string REMOTE_SG = "EVENT REMOTE SG";
        internal const string RECEIVE = "EVENT RECEIVE DATA";
        internal const string RING = "EVENT RING";
        internal const string PROFILE = "EVENT PROFILE";
        internal const string ROLE = "EVENT ROLE";
        internal const string DISCOVER = "EVENT DISCOVER";
        /// <summary>
        /// Lacks the EVENT prefix, so it matches anywhere in a line routed as an event.
        /// </summary>
        internal const string GOT_SUBSCRIBER_NUMBER_VOICE = "GOT SUBSCRIBER NUMBER VOICE";
    }

    /// <summary>
    /// The parser tests some of these in a fixed order with Contains, so a line holding a longer
    /// string is caught by a shorter one inside it if that test runs first.
    /// </summary>
    public static class GetCommandStrings
    {
        internal const string NAME = "GET NAME";
        internal const string PIN = "GET PIN";
        internal const string POWER = "GET POWER";
        internal const string UART = "GET UART";
        internal const string BATTERY = "GET BATTERY";
        internal const string AUTOFEATURES = "GET AUTOFEATURES";
        internal const string VOLUME = "GET VOLUME";
        internal const string INTERFACE = "GET INTERFACE";
        internal const string ADDR = "GET ADDR";
        internal const string REMOTE_ADDR = "GET REMOTE ADDR";
        internal const string REMOTE_NAME = "GET REMOTE NAME";
        /// <summary>
        /// Contains REMOTE_NAME, so the parser's REMOTE NAME branch takes these lines.
        /// </summary>
        internal const string REMOTE_NAME_ADDR = "GET REMOTE NAME ADDR";
        internal const string FIRMWARE = "GET FIRMWARE";
        internal const string SWVERSION = "GET SWVERSION";
        internal const string HWVERSION = "GET HWVERSION";
        internal const string ARTICLE = "GET ARTICLE";
        internal const string FCC = "GET FCC";
        internal const string QDID = "GET QDID";
        internal const string HARDWARE = "GET HARDWARE";
        /// <summary>
        /// The parser tests only this state query; GET STATE SPP lines are reported unknown unless
        /// they hold another tested string.
        /// </summary>
        internal const string STATE_HFP = "GET STATE HFP";
        internal const string STATE_SPP = "GET STATE SPP";
        internal const string ROLE_HFP = "GET ROLE HFP";
        internal const string ROLE_SPP = "GET ROLE SPP";
        internal const string RSSI = "GET RSSI";
        internal const string LINKQUALITY = "GET LINKQUALITY";
    }

    /// <summary>
    /// Command prefixes; all but DEFAULT end in a space for the value that follows.
    /// </summary>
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
        internal const string DEFAULT = "SET DEFAULT";
        internal const string PIOAUXDAC = "SET PIOAUXDAC ";
    }
}
