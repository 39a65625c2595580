/*
 * Signature of IPhysicalDevice message events: a physical channel index and message text.
 */
namespace Welsaro.Components.TaskFramework.Devices
{
    public delegate void DeviceMessageStringDelegate(uint physicalChannelIndex, string message);
}
