/*
 * Gathers the text of action commands, each starting with DO, as constants that callers send as
 * written or extend with an argument.
 */
namespace Welsaro.Components.BTModule
{
    public static class DoCommandStrings
    {
        /// <summary>
        /// Public constants are copied into each assembly that uses them at compile time, so
        /// changing a value means rebuilding those callers.
        /// </summary>
        public const string POWER_ON = "DO POWER ON";
        public const string POWER_OFF = "DO POWER OFF";
        public const string POWER_AG = "DO POWER AG";
        public const string POWER_HS = "DO POWER HS";

        public const string PAIR_ON = "DO PAIR ON";
        public const string PAIR_OFF = "DO PAIR OFF";

        public const string DISCOVER_ON = "DO DISCOVER ON";
        public const string DISCOVER_OFF = "DO DISCOVER OFF";

        public const string RESET = "DO RESET";

        /// <summary>
        /// Values ending in a space are prefixes: the caller appends the argument, such as an
        /// address, directly after the space.
        /// </summary>
        public const string CONNECT_HFP_ADDR_X = "DO CONNECT HFP ADDR "; //XXXXXXXXXXXX
        public const string CONNECT_HFP_ANY = "DO CONNECT HFP ANY";
        public const string CONNECT_HFP_LAST = "DO CONNECT HFP LAST";
        public const string CONNECT_HFP_SAME = "DO CONNECT HFP SAME";

        public const string CONNECT_SPP_ADDR_X = "DO CONNECT SPP ADDR ";
        public const string CONNECT_SPP_LAST = "DO CONNECT SPP LAST";
        public const string CONNECT_SPP_SAME = "DO CONNECT SPP SAME";

        public const string CONNECT_LAST = "DO CONNECT LAST";

        public const string DISCONNECT_HFP = "DO DISCONNECT HFP";
        public const string DISCONNECT_SPP = "DO DISCONNECT SPP";

        public const string SEND_X = "DO SEND X";
        /// <summary>
        /// The name marks a range of 0 to 255 for the appended value; the constant itself only
        /// supplies the prefix.
        /// </summary>
        public const string SC_0_255 = "DO SC ";

        public const string VOL_PLUS = "DO VOL +";
        public const string VOL_MINUS = "DO VOL -";
        public const string VOL_MG = "DO VOL MG";
        public const string VOL_SG = "DO VOL SG";

        public const string ANSWER = "DO ANSWER";
        public const string REJECT = "DO REJECT";
        public const string HANGUP = "DO HANGUP";
        public const string CALL_LAST = "DO CALL NUMBER LAST";
        public const string CALL_VOICE = "DO CALL VOICE";
        /// <summary>
        /// CALL_LAST also starts with this prefix, so a prefix match on CALL_NUMBER would accept it
        /// too.
        /// </summary>
        public const string CALL_NUMBER = "DO CALL NUMBER ";
        public const string TRANSFER = "DO TRANSFER";

        public const string LIST_SUBSCRIBER_NUMBERS = "DO LIST SUBSCRIBER NUMBERS";

        public const string COPS = "DO COPS";
        public const string CREG = "DO CREG";
    }
}
