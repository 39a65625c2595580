/*
 * Call control device states, from NOT_READY through dialing, ringing and the call phases to
 * PAUSED and NOT_CONNECTED; NOT_READY is the default.
 */
namespace Welsaro.Components.Messages
{
    public enum CallControlDeviceState
    {
        NOT_READY,
        READY,
        DIALING,
        RINGING,
        ACTIVE_CALL,
        THREE_WAY_CALL_WAITING,
        THREE_WAY_CALL_ON_HOLD,
        THREE_WAY_MULTI_CALL,
        INCOMING_CALL_ON_HOLD,
        HANGUP_LANDLINE,
        PAUSED,
        NOT_CONNECTED
    }
}
