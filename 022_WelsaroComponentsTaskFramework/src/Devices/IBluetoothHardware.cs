namespace Welsaro.Components.TaskFramework.Devices
{
    /// <summary>
    /// Physical bluetooth device interface.
    /// </summary>
    public interface IBluetoothHardware : IPhysicalDevice
    {
        /// <summary>
        /// InitializeBT and StopBT here act on the whole hardware, unlike the per-channel versions
        /// on IBluetoothChannel.
        /// </summary>
        IBluetoothChannel[] BluetoothChannels { get; }

        /// <summary>
        /// Initialization for the physical device
        /// </summary>
        void InitializeBT();

        /// <summary>
        /// Stops BT activity in the system
        /// </summary>
        void StopBT();
    }
}
