/*
 * Runs a source-only audio quality task. Start lets the base task prepare with the log file path,
 * then creates a SourceOnlyAudioQualityExecutor over the task's channels and starts it. Stop halts
 * the executor first and the base task second.
 */
using Welsaro.Components.Tasks.AudioQuality.Model;
using System;
using System.Collections.Generic;
using Welsaro.Components.TaskFramework.Tasks;
using Welsaro.Components.MOS;
using Welsaro.Components.GPS;
using Welsaro.Components.AudioServer;
using Welsaro.Components.TaskFramework;

namespace Welsaro.Components.Tasks.AudioQuality
{
    public class SourceOnlyAQTask : AudioQualityTaskBase
    {
        public SourceOnlyAQTask(TaskDescriptor taskDescriptor,
                                List<AudioQualityChannelDescriptor> channelDescriptors,
                                TelephonySettings landlineSettings,
                                Guid sessionGuid,
                                Guid campaignGuid, object scoringLock)
            : base(taskDescriptor, channelDescriptors, landlineSettings, sessionGuid, campaignGuid, scoringLock)
        {
            // The as-cast yields null for any other descriptor type, and that null is passed on to
            // the executor.
            _taskDescriptor = taskDescriptor as SourceOnlyAQTaskDescriptor;
        }

        public override string TaskName => "Aq_Source_Only";

        public override void Start(string logFilePath)
        {
            base.Start(logFilePath);

            _executor = new SourceOnlyAudioQualityExecutor(this, _taskDescriptor, ScoringLock);
            _executor.Start();
        }

        /// <summary>
        /// This needs Start to have run first; _executor stays null until then.
        /// </summary>
        public override void Stop(bool stoppedExternally)
        {
            _executor.Stop(stoppedExternally);
            base.Stop(stoppedExternally);
        }

        private SourceOnlyAudioQualityExecutor _executor;
        private SourceOnlyAQTaskDescriptor _taskDescriptor;
    }
}
