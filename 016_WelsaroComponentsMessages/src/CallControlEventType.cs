/*
 * Call control events: dial request and confirmation, ring, answer, connection confirmation and
 * hangup.
 */
namespace Welsaro.Components.Messages
{
    public enum CallControlEventType
    {
        DIAL_REQUEST,
        DIAL_CONFIRMED,
        RING_EVENT,
        ANSWER_REQUEST,
        CONNECTION_CONFIRMED,
        HANGUP_REQUEST


    }
}
