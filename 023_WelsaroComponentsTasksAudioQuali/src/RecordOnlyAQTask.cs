/*
 * A record-only audio quality task that hands cycle timing to a RecordOnlyAudioQualityExecutor.
 * Start runs the base start first, then creates and starts a new executor. Stop stops the executor
 * before the base task, so recording cycles end before the task's own teardown.
 */
namespace Welsaro.Components.Tasks.AudioQuality
{
    using Welsaro.Components.TaskFramework;
    using Welsaro.Components.TaskFramework.Tasks;
    using Welsaro.Components.TaskFramework.Tasks.Interfaces;
    using Model;
    using System;
    using System.Collections.Generic;

    public class  RecordOnlyAQTask : AudioQualityTaskBase
    {
        private RecordOnlyAudioQualityExecutor _executor;
        private RecordOnlyAQTaskDescriptor _taskDescriptor;

        public RecordOnlyAQTask(TaskDescriptor taskDescriptor, List<AudioQualityChannelDescriptor> channelDescriptors, TelephonySettings landlineSettings, Guid sessionGuid, Guid campaignGuid, object scoringLock)
            : base(taskDescriptor, channelDescriptors, landlineSettings, sessionGuid, campaignGuid, scoringLock)
        {
            // Kept as the specific descriptor type for the executor; the as cast yields null for
            // any other descriptor type.
            _taskDescriptor = taskDescriptor as RecordOnlyAQTaskDescriptor;
        }

        public override string TaskName
        {
            get { return "Aq_Record_Only"; }
        }

        public override void Start(string logFilePath)
        {
            base.Start(logFilePath);

            _executor = new RecordOnlyAudioQualityExecutor(this, _taskDescriptor, ScoringLock);

            _executor.Start();
        }

        public override void Stop(bool stoppedExternally)
        {
            _executor.Stop(stoppedExternally);

            base.Stop(stoppedExternally);
        }

    }
}
