/*
 * Completes a mobile-originated M2M channel by passing both loggers to the shared base routine
 * with task type CPMO2MTVQ.
 */
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Components.TaskFramework.Tasks;

namespace Welsaro.Nomad.Data.LoggingSessions.Completion
{
    public class M2MODataCompleter:M2MDataCompleterBase
    {
        #region Public Methods

        public static void CompleteM2MOChannel(TaskChannelLogger mobileOriginatedLogger, TaskChannelLogger mobileTerminatedLogger)
        {
            // The terminated logger goes first, reversing this method's own parameter order, the
            // same order M2MTDataCompleter uses.
            CompleteM2MChannel(mobileTerminatedLogger, mobileOriginatedLogger, TaskType.CPMO2MTVQ);
        }

        #endregion
    }
}
