/*
 * Reads two on/off flags from a four-token GET AUTOFEATURES reply and writes them back as 1 or 0.
 */
namespace Welsaro.Components.F2M
{
    #region Using Directives

    #endregion

    public class AutoFeatures2ArgsGet : GetMessage
    {
        public AutoFeatures2ArgsGet(params string[] args)
        {
            // For GET AUTOFEATURES 1, 0 the tokens are AUTOFEATURES, 1, an empty token left by the
            // comma and space, and 0; only 0 counts as false.
            AutoReconnect = args[1] == "0" ? false : true;
            AutoAnswer = args[3] == "0" ? false : true;
        }

        public bool AutoReconnect { get; set; }

        public bool AutoAnswer { get; set; }

        public override string GetString()
        {
            string autoReconnect = AutoReconnect ? "1" : "0";
            string autoAnswer = AutoAnswer ? "1" : "0";

            return string.Format("{0} {1} {2} {3}",
                base.GetString(),
                "AUTOFEATURES",
                autoReconnect,
                autoAnswer);
        }
    }
}
