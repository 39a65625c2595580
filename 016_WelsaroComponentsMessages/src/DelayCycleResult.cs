/*
 * Delay cycle outcomes; INCOMPLETE, value 0, is the default, followed by SUCCESS and the failure
 * kinds.
 */
namespace Welsaro.Components.Messages
{
    public enum DelayCycleResult
    {
        INCOMPLETE,
        SUCCESS,
        LOW_SIGNAL,
        HIGH_SIGNAL,
        BAD_SIGNAL,
        IO_ERROR,
        SYS_ERROR,
        FILE_NOT_FOUND,
        FILE_READ_ERROR,
        CANCELED,
        MUSE_RESET
    }
}
