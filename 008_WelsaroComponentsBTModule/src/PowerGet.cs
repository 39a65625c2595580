/*
 * Reads a GET POWER reply split into words. args[1] is the auto-startup flag and args[3] the
 * auto-shutdown value; uint.Parse throws if args[3] is not numeric.
 */
namespace Welsaro.Components.BTModule
{
    public class PowerGet:GetMessage
    {
        public PowerGet(params string[] args)
        {
            AutoStartup = args[1] != "0";
            AutoShutdown = uint.Parse(args[3]);
        }

        public bool AutoStartup { get; set; }

        public uint AutoShutdown { get; set; }

        public override string GetString()
        {
            // Any nonzero input, such as "2", is written back as "1".
            string autoStartupString = AutoStartup ? "1" : "0";
            return string.Format("{0} {1} {2} {3}", base.GetString(), "POWER", autoStartupString, AutoShutdown);
        }
    }
}
