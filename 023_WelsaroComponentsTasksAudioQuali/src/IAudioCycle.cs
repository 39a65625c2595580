/*
 * Base type for audio cycle work items. It exposes the cycle's UTC timestamp, cycle number and
 * source and reference file paths, which only derived classes may set, plus events for cycle start
 * and summary results.
 */
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.TaskFramework.Tasks.Interfaces;

namespace Welsaro.Components.Tasks.AudioQuality
{
    public abstract class IAudioCycle : ITaskWorkItem
    {
        public System.DateTime TimeStampUTC
        {
            get;
            protected set;
        }

        public uint CycleNumber
        {
            get;
            protected set;
        }

        public string ReferenceFilePath
        {
            get;
            protected set;
        }

        public string SourceFilePath
        {
            get;
            protected set;
        }

        /// <summary>
        /// These are field-like events, so only code inside IAudioCycle itself can raise them.
        /// </summary>
        public event System.EventHandler<GenericEventArgs<AudioCycleStartedMessage>> AudioCycleStarted;
        public event System.EventHandler<GenericEventArgs<MOSSummaryResultBaseMessage>> SummaryResult;
    }
}
