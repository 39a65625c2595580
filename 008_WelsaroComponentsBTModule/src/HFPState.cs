/*
 * Hands-free profile states: UNKNOWN is -1, then INITIALIZING is 0, counting up to
 * ACTIVE_CALL_NO_SCO at 7.
 */
namespace Welsaro.Components.BTModule
{
    public enum HFPState
    {
        UNKNOWN = -1,
        INITIALIZING = 0,
        CONNECTABLE,
        CONNECTABLE_DISCOVERABLE,
        CONNECTED,
        OUTGOING_CALL_ESTABLISH,
        INCOMING_CALL_ESTABLISH,
        ACTIVE_CALL_SCO,
        ACTIVE_CALL_NO_SCO,
    }
}
