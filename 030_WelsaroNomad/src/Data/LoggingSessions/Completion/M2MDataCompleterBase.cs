using System.Linq;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Components.TaskFramework.Tasks;

namespace Welsaro.Nomad.Data.LoggingSessions.Completion
{
    /// <summary>
    /// Completion of the two channels of a mobile-to-mobile call test. Each side scores only what
    /// it receives (downlink); what one mobile received is what the other one sent, so a side's
    /// uplink scores are the other side's downlink scores.
    /// </summary>
    public abstract class M2MDataCompleterBase
    {
        /// <summary>
        /// Gives the side named by completedSide (CPMO2MTVQ: the originating mobile, CPMT2MOVQ: the
        /// terminating one) a copy of each of the other side's downlink scores as an uplink score
        /// of the same cycle. Cycles the side already holds an uplink score for are left as they are.
        /// </summary>
        protected static void CompleteM2MChannel(TaskChannelLogger mobileTerminatedLogger, TaskChannelLogger mobileOriginatedLogger, TaskType completedSide)
        {
            var target = completedSide == TaskType.CPMO2MTVQ ? mobileOriginatedLogger : mobileTerminatedLogger;
            var source = completedSide == TaskType.CPMO2MTVQ ? mobileTerminatedLogger : mobileOriginatedLogger;

            var uplinkCycles = target.GetMessages<MOSResultBaseMessage>()
                .Where(score => score.TransferDirection == AudioTransferDirection.Uplink && !score.IsPlaceholder())
                .Select(score => score.CycleNumber)
                .ToList();

            foreach (var score in source.GetMessages<MOSResultBaseMessage>()
                         .Where(score => score.TransferDirection == AudioTransferDirection.Downlink && !score.IsPlaceholder() && !uplinkCycles.Contains(score.CycleNumber)))
            {
                // A copy, read back from the score's log line, so the other side's log keeps its own.
                var uplinkScore = (MOSResultBaseMessage)MessageFactory.CreateMessage(score.GetString(true));
                uplinkScore.TransferDirection = AudioTransferDirection.Uplink;
                target.AddMessage(uplinkScore);
            }
        }
    }
}
