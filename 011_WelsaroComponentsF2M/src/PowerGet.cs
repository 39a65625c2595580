/*
 * Reads the auto-startup flag and the auto-shutdown number from a GET POWER reply and writes them
 * back.
 */
namespace Welsaro.Components.F2M
{
    #region Using Directives

    #endregion

    public class PowerGet : GetMessage
    {
        public PowerGet(params string[] args)
        {
            AutoStartup = args[1] == "0" ? false : true;
            // For GET POWER 1, 30 the tokens are POWER, 1, empty, 30; a non-numeric or negative
            // value throws.
            AutoShutdown = uint.Parse(args[3]);
        }

        public bool AutoStartup { get; set; }

        public uint AutoShutdown { get; set; }

        public override string GetString()
        {
            string autoStartup = AutoStartup ? "1" : "0";

            return string.Format("{0} {1} {2} {3}",
                base.GetString(),
                "POWER",
                autoStartup,
                AutoShutdown);
        }
    }
}
