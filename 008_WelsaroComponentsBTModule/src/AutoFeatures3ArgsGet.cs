/*
 * Turns a tokenised three-flag AUTOFEATURES reply into booleans and writes them back as a message
 * string.
 */
using Welsaro.Components.Messages;

namespace Welsaro.Components.BTModule
{
    public class AutoFeatures3ArgsGet : GetMessage
    {
        public bool AutoReconnect { get; set; }
        public bool AutoAnswer    { get; set; }
        public bool AutoPair      { get; set; }

        /// <summary>
        /// Reads tokens 1, 3 and 5, so args needs at least six elements; any token other than
        /// exactly "0" counts as true, e.g. "2" sets the flag.
        /// </summary>
        public AutoFeatures3ArgsGet(params string[] args)
        {
            // AUTOFEATURES 0 PIN BTADDR 0 PIN BTADDR 0
            AutoReconnect = (args[1] == "0") ? false : true;
            AutoAnswer    = (args[3] == "0") ? false : true;
            AutoPair      = (args[5] == "0") ? false : true;
        }

        /// <summary>
        /// Flags are written as "1" or "0", so a "2" read in comes out as "1".
        /// </summary>
        public override string GetString()
        {
            var autoreconnectString = AutoReconnect ? "1" : "0";
            var autoanswerString    = AutoAnswer    ? "1" : "0";
            var autopairString      = AutoPair      ? "1" : "0";

            return string.Format("{0} {1} {2} {3} {4}",
                                 base.GetString(),
                                 "AUTOFEATURES",
                                 autoreconnectString,
                                 autoanswerString,
                                 autopairString);
        }
    }
}
