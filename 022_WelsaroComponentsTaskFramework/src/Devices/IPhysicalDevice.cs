/*
 * Common surface of one hardware unit: its name, channel count, capability flags, per-index LED
 * switching, and channel-tagged text message events in both directions.
 */
namespace Welsaro.Components.TaskFramework.Devices
{
    public interface IPhysicalDevice
    {
        string DeviceName { get; }
        uint PhysicalChannelCount { get; }
        event DeviceMessageStringDelegate MessageToDevice;
        event DeviceMessageStringDelegate MessageFromDevice;
        void LEDEnable(int physicalIndex, bool enable);
        PhysicalDeviceCaps Caps { get; }
    }
}
