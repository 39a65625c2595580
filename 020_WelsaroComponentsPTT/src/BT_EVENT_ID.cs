/*
 * Numbers the events the native Bluetooth adapter reports to the session callback;
 * HandleBtSrvcMessage maps each one onto the matching PTTEvent.
 */
namespace Welsaro.Components.PTT
{
    public enum BT_EVENT_ID
    {
        BT_SESSION_STARTED = 0,
        BT_SESSION_ENDED = 1,
        BT_TARGET_SELECTED = 2,
        BT_PTT_DOWN = 3,
        BT_PTT_UP = 4,
        BT_TALK_PERMITTED = 5,
        BT_TARGET_FIRST_PKT_RCVD = 6,
        BT_TALK_BURST_ENDED = 7,
        BT_CALL_ENDED = 8
    }
}
