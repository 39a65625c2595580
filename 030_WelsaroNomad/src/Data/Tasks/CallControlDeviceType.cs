namespace Welsaro.Nomad.Data.Tasks
{
    /// <summary>
    /// How a task's phone is controlled: over Bluetooth, or tethered through a COM port
    /// (<see cref="TetheredConfig"/>). Written by name into the task configuration files.
    /// </summary>
    public enum CallControlDeviceType
    {
        BLUETOOTH,
        TETHERED
    }
}
