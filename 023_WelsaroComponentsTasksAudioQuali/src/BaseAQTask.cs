/*
 * Runs the base-mode audio quality task by pairing the framework task lifecycle with a
 * BaseAudioQualityExecutor that drives the timed cycles, and forwards per-channel pause and resume
 * requests to that executor.
 */
using System;
using System.Collections.Generic;
using Welsaro.Components.Tasks.AudioQuality.Model;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Tasks;

namespace Welsaro.Components.Tasks.AudioQuality
{
    public class BaseAQTask : AudioQualityTaskBase
    {
        private BaseAudioQualityExecutor _executor;
        private BaseModeAQTaskDescriptor _taskDescriptor;

        public BaseAQTask(TaskDescriptor taskDescriptor, List<AudioQualityChannelDescriptor> channelDescriptors, TelephonySettings landlineSettings,
            Guid sessionGuid, Guid campaignGuid, object scoringLock)
            : base(taskDescriptor, channelDescriptors, landlineSettings, sessionGuid, campaignGuid, scoringLock)
        {
            // The `as` cast leaves the field null when the descriptor is some other type, and the
            // executor receives it as it is.
            _taskDescriptor = taskDescriptor as BaseModeAQTaskDescriptor;
        }

        public override string TaskName
        {
            get { return "Aq_Base"; }
        }

        public override void Start(string logFilePath)
        {
            // The executor is created only here, after base startup, so Pause, Resume and Stop
            // need Start to have run first.
            base.Start(logFilePath);

            _executor = new BaseAudioQualityExecutor(this, _taskDescriptor, ScoringLock);
            _executor.Start();
        }

        public override void Stop(bool stoppedExternally)
        {
            // The executor stops before the base task, which is the reverse of the order in Start.
            _executor.Stop(stoppedExternally);

            base.Stop(stoppedExternally);
        }

        public void Pause(uint channel)
        {
            _executor.PauseChannel(channel);
        }

        public void Resume(uint channel)
        {
            _executor.ResumeChannel(channel);
        }
    }
}
