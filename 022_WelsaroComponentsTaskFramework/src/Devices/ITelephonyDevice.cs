namespace Welsaro.Components.TaskFramework.Devices
{
    /// <summary>
    /// Interface for telephony devices
    /// </summary>
    public interface ITelephonyDevice
    {
        /// <summary>
        /// Unlike IBluetoothHardware and ILandLineHardware, this does not derive from
        /// IPhysicalDevice.
        /// </summary>
        ITelephonyChannel[] TelephonyChannels { get; }
    }
}
