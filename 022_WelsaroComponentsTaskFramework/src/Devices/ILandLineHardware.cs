namespace Welsaro.Components.TaskFramework.Devices
{
    /// <summary>
    /// Physical device interface for the LandLine hardware.
    /// </summary>
    public interface ILandLineHardware : IPhysicalDevice
    {
        /// <summary>
        /// Landline counterpart of BluetoothChannels on IBluetoothHardware.
        /// </summary>
        ILandLineChannel[] LandLineChannels { get; }
    }
}
