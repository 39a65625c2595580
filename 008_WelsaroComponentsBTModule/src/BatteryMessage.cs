/*
 * Two battery warning levels: DEAD is numbered 0 and LOW is numbered 1.
 */
using Welsaro.Components.TaskFramework;

namespace Welsaro.Components.BTModule
{
    public enum BatteryMessage
    {
        DEAD = 0,
        LOW = 1,
    }
}
