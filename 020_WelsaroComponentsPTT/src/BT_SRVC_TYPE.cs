/*
 * Role of a device in a session; the simulations key PTT only on SOURCE devices.
 */
namespace Welsaro.Components.PTT
{
    public enum BT_SRVC_TYPE
    {
        NONE = 0,
        SOURCE = 1,
        TARGET = 2
    }
}
