/*
 * Sorts AudioInterface values into overlapping groups, so one value can pass several tests and
 * callers check each group on its own.
 */
namespace Welsaro.Components.TaskFramework.Devices
{
    public static class AudioInterfaceExtension
    {
        public static bool IsBluetooth(this AudioInterface audioInterface)
        {
            return audioInterface == AudioInterface.Bluetooth || audioInterface == AudioInterface.BluetoothWideband;
        }

        public static bool IsWideband(this AudioInterface audioInterface)
        {
            // Wideband and HighDefinition count as both wideband and analog, and BluetoothWideband
            // counts as both Bluetooth and wideband.
            return audioInterface == AudioInterface.BluetoothWideband || audioInterface == AudioInterface.Wideband || audioInterface == AudioInterface.HighDefinition;
        }

        public static bool IsAnalog(this AudioInterface audioInterface)
        {
            return audioInterface == AudioInterface.Analog || audioInterface == AudioInterface.Wideband || audioInterface == AudioInterface.HighDefinition;
        }

        public static bool IsTelephony(this AudioInterface audioInterface)
        {
            return audioInterface == AudioInterface.Telephony;
        }
    }
}
