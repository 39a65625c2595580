/*
 * Result of an HFP disconnect, with SUCCESS as value 0.
 */
namespace Welsaro.Components.Messages.HFP
{
    public enum HfpDisconnectStatus
    {
        SUCCESS,
        ABNORMAL_LINK_LOSS,
        NO_SLC,
        RFC_TIMEOUT,
        RFC_DISCONNECT
    }
}
