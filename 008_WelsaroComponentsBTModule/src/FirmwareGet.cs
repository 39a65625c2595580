/*
 * Holds the firmware text taken from a GET FIRMWARE reply's brackets and renders it back as "GET
 * FIRMWARE <value>".
 */
using Welsaro.Components.Messages;

namespace Welsaro.Components.BTModule
{
    public class FirmwareGet:GetMessage
    {
        public FirmwareGet(string message)
        {
            Firmware = ValueExtractor.ExtractValueBetweenBrackets(message);
        }

        public string Firmware { get; set; }

        public override string GetString()
        {
            return string.Format("{0} {1} {2}", base.GetString(), "FIRMWARE", Firmware);
        }
    }
}
