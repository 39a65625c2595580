/*
 * Reads three on/off flags from a six-token GET AUTOFEATURES reply and writes them back as 1 or 0.
 */
namespace Welsaro.Components.F2M
{
    #region Using Directives

    #endregion

    public class AutoFeatures3ArgsGet : GetMessage
    {
        public AutoFeatures3ArgsGet(params string[] args)
        {
            // The flags sit at odd indexes: for GET AUTOFEATURES 1, 0, 1 the empty tokens left by
            // each comma and space fall at 2 and 4. Any value other than 0 counts as true.
            AutoReconnect = args[1] == "0" ? false : true;
            AutoAnswer = args[3] == "0" ? false : true;
            AutoPair = args[5] == "0" ? false : true;
        }

        public bool AutoReconnect { get; set; }

        public bool AutoAnswer { get; set; }

        public bool AutoPair { get; set; }

        public override string GetString()
        {
            string autoReconnect = AutoReconnect ? "1" : "0";
            string autoAnswer = AutoAnswer ? "1" : "0";
            string autoPair = AutoPair ? "1" : "0";

            return string.Format("{0} {1} {2} {3} {4}",
                base.GetString(),
                "AUTOFEATURES",
                autoReconnect,
                autoAnswer,
                autoPair);
        }
    }
}
