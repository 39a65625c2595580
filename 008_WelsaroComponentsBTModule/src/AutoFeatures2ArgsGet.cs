/*
 * Turns a tokenised AUTOFEATURES reply into two flags and writes them back as a message string.
 */
using Welsaro.Components.Messages;


namespace Welsaro.Components.BTModule
{
    public class AutoFeatures2ArgsGet : GetMessage
    {
        public bool AutoReconnect { get; set; }
        public bool AutoAnswer { get; set; }

        /// <summary>
        /// Reads tokens 1 and 3 only, so args needs at least four elements or an
        /// IndexOutOfRangeException is thrown; any token other than exactly "0" counts as true.
        /// </summary>
        public AutoFeatures2ArgsGet(params string[] args)
        {
            // AUTOFEATURES 2ARG 1 PIN BTADDR 1
            AutoReconnect = (args[1] == "0") ? false : true;
            AutoAnswer    = (args[3] == "0") ? false : true;
        }

        public override string GetString()
        {
            var autoreconnectString = AutoReconnect ? "1" : "0";
            var autoanswerString    = AutoAnswer    ? "1" : "0";

            return string.Format("{0} {1} {2} {3}",
                                 base.GetString(),
                                 "AUTOFEATURES",
                                 autoreconnectString,
                                 autoanswerString);
        }
    }
}
