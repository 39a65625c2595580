/*
 * Completes a mobile-terminated M2M channel through the shared base routine, using task type
 * CPMT2MOVQ.
 */
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Components.TaskFramework.Tasks;

namespace Welsaro.Nomad.Data.LoggingSessions.Completion
{
    public class M2MTDataCompleter: M2MDataCompleterBase
    {
        #region Public Methods

        public static void CompleteM2MTChannel(TaskChannelLogger mobileTerminatedlogger, TaskChannelLogger mobileOriginatedLogger)
        {
            // Arguments go in the same order as in M2MODataCompleter's call, so only the task type
            // differs between the two.
            CompleteM2MChannel(mobileTerminatedlogger, mobileOriginatedLogger, TaskType.CPMT2MOVQ);
        }

        #endregion
    }
}
