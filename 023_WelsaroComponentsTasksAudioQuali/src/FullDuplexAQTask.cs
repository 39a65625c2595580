/*
 * Runs the full-duplex audio quality task by creating a FullDuplexAQTaskExecutor on Start and
 * stopping it before the base task on Stop.
 */
using System;
using System.Collections.Generic;
using Welsaro.Components.Tasks.AudioQuality.Model;
using Welsaro.Components.TaskFramework.Tasks;

namespace Welsaro.Components.Tasks.AudioQuality
{
    public class FullDuplexAQTask : AudioQualityTaskBase
    {
        private FullDuplexAQTaskExecutor _executor;
        private AQFullDuplexTaskDescriptor _taskDescriptor;

        public FullDuplexAQTask(TaskDescriptor taskDescriptor, System.Collections.Generic.List<AudioQualityChannelDescriptor> channelDescriptors,
            Guid sessionGuid, Guid campaignGuid, object scoringLock)
            : base(taskDescriptor, channelDescriptors, null, sessionGuid, campaignGuid, scoringLock)
        {
            // Null if the descriptor is another type; Start hands it to the executor unchanged.
            _taskDescriptor = taskDescriptor as AQFullDuplexTaskDescriptor;
        }

        public override string TaskName
        {
            get { return "Aq_Full_Duplex"; }
        }

        public override void Start(string logFilePath)
        {
            base.Start(logFilePath);

            // The executor exists only after Start, and Stop depends on it.
            _executor = new FullDuplexAQTaskExecutor(this, _taskDescriptor, ScoringLock);
            _executor.Start();
        }

        public override void Stop(bool stoppedExternally)
        {
            _executor.Stop(stoppedExternally);
            base.Stop(stoppedExternally);
        }
    }
}
