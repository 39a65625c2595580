/*
 * Mobile audio-quality task that passes its descriptor, audio server info and shared scoring lock
 * to a MobileAudioQualityExecutor, which does the cycle work. Start runs the base setup before
 * creating and starting the executor. Stop halts the executor before the base teardown.
 */
namespace Welsaro.Components.Tasks.AudioQuality
{
    using log4net;
    using Welsaro.Components.AudioServer;
    using Welsaro.Components.TaskFramework;
    using Welsaro.Components.TaskFramework.Tasks;
    using Welsaro.Components.Tasks.AudioQuality.Model;
    using System;
    using System.Collections.Generic;

    public class MobileAQTask : AudioQualityTaskBase
    {
        private AudioServerInfo _audioServerInfo;
        private MobileAudioQualityExecutor _executor;
        private MobileAQTaskDescriptor _taskDescriptor;

        public MobileAQTask(AudioServerInfo audioServerInfo, TaskDescriptor taskDescriptor, List<AudioQualityChannelDescriptor> channelDescriptors, TelephonySettings landlineSettings, Guid sessionGuid, Guid campaignGuid, object scoringLock) : base(taskDescriptor, channelDescriptors, landlineSettings, sessionGuid, campaignGuid, scoringLock)
        {
            this._taskDescriptor = taskDescriptor as MobileAQTaskDescriptor;
            this._audioServerInfo = audioServerInfo;
        }

        public override string TaskName
        {
            get
            {
                return "Aq_Mobile";
            }
        }

        public override void Start(string logFilePath)
        {

            base.Start(logFilePath);
            // A new executor is built on every Start, only after base.Start has run.
            this._executor = new MobileAudioQualityExecutor(this, this._audioServerInfo, this._taskDescriptor, ScoringLock);
            this._executor.Start();
        }

        public override void Stop(bool stoppedExternally)
        {
            // The null check covers a Stop that arrives before any Start, when no executor exists
            // yet.
            if (this._executor != null)
            {
                this._executor.Stop(stoppedExternally);
            }
            base.Stop(stoppedExternally);
        }
    }
}
