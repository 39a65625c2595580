/*
 * Role and scenario enumerations for duplex and PTT audio tests. Each starts at 0 and counts up by
 * one, so PTTScenario.CALL_SETUP_TIME is 3 and DEV_GROUP_CALL is 8.
 */
namespace Welsaro.Components.Tasks.AudioQuality.Model
{
	#region Enums


    public enum DuplexRole : int
    {
        DEVICE_A = 0,
        DEVICE_B
    }

    public enum DuplexScenario : int
    {
        SILENT_ECHO = 0,
        NOISE_ECHO,
        DUPLEX_SILENCE,
        CONVERSATION
    }

    public enum PTTRole : int
    {
        SOURCE = 0,
        TARGET
    }

    public enum PTTScenario:int
    {
        CONTACT_MOBILITY = 0,
        CONTACT_STATIONARY,
        GROUP_CALL,
        CALL_SETUP_TIME,
        LATENCY,
        GROUP_CALL_LOAD_TEST,
        MANUAL,
        DEV_ONE_TO_ONE_CALL,
        DEV_GROUP_CALL
    };

    public enum PTTTarget:int
    {
        CONTACT = 0,
        GROUP
    };


	#endregion
}
