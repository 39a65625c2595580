/*
 * Internal codes for the commands that drive a PTT call through the adapter.
 */
namespace Welsaro.Components.PTT
{
    internal enum COMMAND_REQUEST
    {
        END_CALL = 0,
        PTT_DOWN = 1,
        PTT_UP = 2,
        SELECT_TARGET = 3
    }
}
