/*
 * Tells whether an external device kind needs audio server settings: the silence-based OLS and
 * Ingenico voice quality devices and the three OLS video testers yield true, while the impostor
 * Bluetooth cradle, the Omnitor kinds and any value absent from the switch yield false.
 */
using Welsaro.Components.TaskFramework;

namespace Welsaro.Nomad.Data
{
    public class ExternalDeviceRequiresAudioServerSettings
    {
        public static bool IsRequired(ExternalDevice externalDevice)
        {
            // Starting false means any device kind with no case in the switch is treated as not
            // requiring the settings.
            bool result = false;
            switch (externalDevice)
            {
                // Native silence-based OLS
                case ExternalDevice.OLSVoiceQualityTester:
                case ExternalDevice.OLSVoiceQualityTesterLTE:
                case ExternalDevice.OLSVoiceQualityTesterWCDMA:

                // Ingenico telephony device
                case ExternalDevice.IngenicoVoiceQuality:
                case ExternalDevice.IngenicoVoiceQualityWCDMA:
                case ExternalDevice.IngenicoVoiceQualityLTE:
                    result = true;
                    break;

                // BT impostor cradle call box as well as omnitors
                case ExternalDevice.ImpostorBluetoothCradle:
                case ExternalDevice.Omnitor_Audio:
                case ExternalDevice.Omnitor_Generic:
                case ExternalDevice.Omnitor_MOS:
                    result = false;
                    break;

                case ExternalDevice.OLSVideoTester:
                case ExternalDevice.OLSVideoTesterWCDMA:
                case ExternalDevice.OLSVideoTesterLTE:
                    result = true;
                    break;
            }
            return result;
        }
    }
}
