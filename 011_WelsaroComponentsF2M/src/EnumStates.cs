/*
 * Enumerations for battery warnings, audio interface, firmware, software version, HFP call state
 * and profile, filled from device replies.
 */
namespace Welsaro.Components.F2M
{
    public enum BatteryMessage
    {
        DEAD = 0,

        LOW = 1
    }

    public enum F2MAudioInterface
    {
        ANALOGUE,

        I2S_MASTER,

        I2S_SLAVE
    }

    public enum F2MFirmware
    {
        WAG = 0,

        WAH = 1
    }

    public enum F2MSWVersion
    {
        Version2_05_04,

        Version2_05_05,

        Version2_05_06
    }

    /// <summary>
    /// Values equal the number in state lines, which StateEvent and StateGet cast straight in and
    /// print back.
    /// </summary>
    public enum HFPState
    {
        INITIALIZING = 0,
        READY = 1,
        CONNECTING = 2,
        CONNECTED = 3,
        OUTGOING_CALL_ESTABLISH = 4,
        INCOMING_CALL_ESTABLISH = 5,
        ACTIVE_CALL = 6
    }

    public enum Profile
    {
        HFP = 0,

        SPP = 1
    }
}
