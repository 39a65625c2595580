/*
 * Read-only indexed lookup of logical devices whose size the constructor fixes; every slot starts
 * null, and an index outside the array throws IndexOutOfRangeException.
 */
namespace Welsaro.Components.TaskFramework.Devices
{
    public class LogicalDeviceMap
    {
        private readonly ILogicalDevice[] _logicalChannels;

        public LogicalDeviceMap(uint logicalChannelCount)
        {
            _logicalChannels = new ILogicalDevice[logicalChannelCount];
        }

        public ILogicalDevice this[int logicalChannelIndex]
        {
            get
            {
                return _logicalChannels[logicalChannelIndex];
            }
        }
    }
}
