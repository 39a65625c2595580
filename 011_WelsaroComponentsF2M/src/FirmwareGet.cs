/*
 * Builds the firmware text from a GET FIRMWARE reply by joining every token after FIRMWARE.
 */
namespace Welsaro.Components.F2M
{
    #region Using Directives

    #endregion

    public class FirmwareGet : GetMessage
    {
        public FirmwareGet(params string[] args)
        {
            for (int i = 1; i < args.Length; i++)
            {
                // Tokens are joined without separators, so X and Y give XY; with no tokens
                // Firmware stays null.
                Firmware += args[i];
            }
        }

        public string Firmware { get; set; }

        public override string GetString()
        {
            return string.Format("{0} {1} {2}",
                base.GetString(),
                "FIRMWARE",
                Firmware);
        }
    }
}
