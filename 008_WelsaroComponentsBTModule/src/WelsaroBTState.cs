/*
 * Device states repeating HFPState's first eight names and numbers, then adding three-way call,
 * hold, test mode and low battery as 8 to 13.
 */
namespace Welsaro.Components.BTModule
{
    public enum WelsaroBTState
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
        THREE_WAY_CALL_WAITING,
        THREE_WAY_CALL_ON_HOLD,
        THREE_WAY_MULTICALL,
        INCOMING_CALL_ON_HOLD,
        TEST_MODE,
        LOW_BATTERY
    }
}
