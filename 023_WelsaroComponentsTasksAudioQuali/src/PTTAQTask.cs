/*
 * Push-to-talk audio quality task. It hands its descriptors to the base task with a null third
 * argument. Start runs the base start and then creates and starts a PTTAQTaskExecutor with the
 * shared scoring lock. Stop runs in reverse order: the executor first, then the base task.
 */
using System;
using System.Collections.Generic;
using Welsaro.Components.Tasks.AudioQuality.Model;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.TaskFramework.Tasks;

namespace Welsaro.Components.Tasks.AudioQuality
{
    public class PTTAQTask : AudioQualityTaskBase
    {
        #region Public Constructors
        public PTTAQTask(TaskDescriptor taskDescriptor, List<AudioQualityChannelDescriptor> channelDescriptors, Guid sessionGuid, Guid campaignGuid, Object scoringLock)
            : base(taskDescriptor, channelDescriptors, null, sessionGuid, campaignGuid, scoringLock)
        {
            // The field is null when the descriptor is not an AQPTTTaskDescriptor, and the
            // executor then receives null.
            _taskDescriptor = taskDescriptor as AQPTTTaskDescriptor;
        }

        #endregion

        #region Public Properties

        public override string TaskName
        {
            get { return "Aq_Ptt"; }
        }

        #endregion

        public override void Start(string logFilePath)
        {
            base.Start(logFilePath);
            _executor = new PTTAQTaskExecutor(this, _taskDescriptor, ScoringLock);
            _executor.Start();
        }

        /// <summary>
        /// Start must have run first, because _executor is only assigned there.
        /// </summary>
        public override void Stop(bool stoppedExternally)
        {
            _executor.Stop(stoppedExternally);
            base.Stop(stoppedExternally);
        }
        #region Private Fields

        private PTTAQTaskExecutor _executor;

        private AQPTTTaskDescriptor _taskDescriptor;

        #endregion
    }
}
