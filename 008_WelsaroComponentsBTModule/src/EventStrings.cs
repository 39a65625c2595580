/*
 * Holds the text that starts each incoming module event; the constants are internal to this
 * assembly.
 */
namespace Welsaro.Components.BTModule
{
    internal static class EventStrings
    {
        internal const string BATTERY_READING = "EVENT BATTERY READING";
        /// <summary>
        /// BATTERY is itself a prefix of BATTERY_READING, and PAIR is a prefix of PAIRED, so any
        /// prefix matching must test the longer string first or it would catch both.
        /// </summary>
        internal const string BATTERY = "EVENT BATTERY";
        internal const string STATE = "EVENT STATE";
        internal const string WA_STARTUP = "EVENT WA STARTUP";
        internal const string READY = "EVENT READY";
        internal const string POWER = "EVENT POWER";
        internal const string PAIR = "EVENT PAIR";
        internal const string PAIRED = "EVENT PAIRED";

        internal const string VOL = "EVENT VOL";

        internal const string CALLER_ID_ENABLED = "EVENT CALLER ID";

        /// <summary>
        /// The REMOTE entries all begin with EVENT REMOTE and differ only in the final word.
        /// </summary>
        internal const string REMOTE_SIGNAL_STRENGTH = "EVENT REMOTE SIGNAL";
        internal const string REMOTE_BATTERY_CHARGE = "EVENT REMOTE BATTERY";
        internal const string REMOTE_SERVICE = "EVENT REMOTE SERVICE";
        internal const string REMOTE_ROAM = "EVENT REMOTE ROAM";
        internal const string REMOTE_MG = "EVENT REMOTE MG";
        internal const string REMOTE_SG = "EVENT REMOTE SG";

        internal const string RECEIVE = "EVENT RECEIVE DATA";

        internal const string RING = "EVENT RING";

        internal const string PROFILE = "EVENT PROFILE";

        internal const string ROLE = "EVENT ROLE";

        internal const string DISCOVER = "EVENT DISCOVER";

        /// <summary>
        /// Unlike the other entries, this string has no EVENT prefix.
        /// </summary>
        internal const string SUBSCRIBER_NUMBER_VOICE = "SUBSCRIBER NUMBER VOICE";
    }
}
