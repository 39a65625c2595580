/*
 * Bluetooth device states covering initialization, pairing, connection, the call phases and
 * disconnection; INITIALIZING, value 0, is the default. The first twelve members match
 * LandLineDeviceState in name and order.
 */
namespace Welsaro.Components.Messages
{
    public enum BluetoothDeviceState
    {
        INITIALIZING,
        READY,
        CONNECTING,
        CONNECTED,
        OUTGOING_CALL_ESTABLISH,
        INCOMING_CALL_ESTABLISH,
        ACTIVE_CALL_SCO,
        ACTIVE_CALL_NO_SCO,
        THREE_WAY_CALL_WAITING,
        THREE_WAY_CALL_ON_HOLD,
        THREE_WAY_MULTI_CALL,
        INCOMING_CALL_ON_HOLD,
        PAIRING,
        NOT_AVAILABLE,
        INQUIRING,
        DISCONNECTING,
        ACQUIRED
        
    } ;
}
