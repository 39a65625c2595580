/*
 * Direction of an audio transfer: Downlink is value 0 and Uplink is value 1.
 */
namespace Welsaro.Components.Messages
{
    public enum AudioTransferDirection
    {
        Downlink,
        Uplink,
    } ;
}
