/*
 * Battery and power connection states, from BATTERY_POWERED through NO_BATTERY_CONNECTED to
 * POWER_FAULT.
 */
namespace Welsaro.Components.Messages
{
    public enum BatteryConnectionStatus
    {
        BATTERY_POWERED,
        BATTERY_CONNECTED_NOT_IN_USE,
        NO_BATTERY_CONNECTED,
        POWER_FAULT
    } ;
}
