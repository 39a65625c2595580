/*
 * Holds the device address from a GET ADDR reply and rebuilds the reply text from it.
 */
namespace Welsaro.Components.F2M
{
    #region Using Directives

    #endregion

    public class AddrGet : GetMessage
    {
        public AddrGet(params string[] args)
        {
            // Tokens exclude the leading GET, so args[1] is the word right after ADDR.
            BTADDR = args[1];
        }

        public string BTADDR { get; set; }

        public override string GetString()
        {
            return string.Format("{0} {1} {2}",
                base.GetString(),
                "ADDR",
                BTADDR);
        }
    }
}
