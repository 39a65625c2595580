/*
 * Maps a GET INTERFACE reply to an F2MAudioInterface value and renders it back with underscores
 * turned into spaces.
 */
namespace Welsaro.Components.F2M
{
    #region Using Directives

    using System.Text.RegularExpressions;

    #endregion

    public class InterfaceGet : GetMessage
    {
        public InterfaceGet(string[] args)
        {
            // For GET INTERFACE I2S MASTER the tokens are INTERFACE, I2S, MASTER, so the third
            // token picks master or slave.
            if (args.Length >= 3)
            {
                if (args[2] == "MASTER")
                {
                    AudioInterface = F2MAudioInterface.I2S_MASTER;
                }
                else if (args[2] == "SLAVE")
                {
                    AudioInterface = F2MAudioInterface.I2S_SLAVE;
                }
            }
            else
            {
                // A two-token reply must read ANALOGUE; any unmatched case leaves the default
                // ANALOGUE, the enum's zero value.
                if (args[1] == F2MAudioInterface.ANALOGUE.ToString())
                {
                    AudioInterface = F2MAudioInterface.ANALOGUE;
                }
            }
        }

        public F2MAudioInterface AudioInterface { get; set; }

        public override string GetString()
        {
            // I2S_MASTER is shown as I2S MASTER.
            string strippedOutputForDisplay = Regex.Replace(
                System.Enum.GetName(typeof(F2MAudioInterface), AudioInterface),
                "_",
                " ");

            return string.Format("{0} {1} {2}",
                base.GetString(),
                "INTERFACE",
                strippedOutputForDisplay);
        }
    }
}
