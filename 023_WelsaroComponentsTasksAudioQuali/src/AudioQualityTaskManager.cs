/*
 * Coordinates one run of audio quality tasks and the channels they own. CreateTasks must run
 * first. It adopts the info's runtime settings, creates an event log and passes the key to the
 * shared ScoringManager singleton. It then builds the tasks through the factory, points every task
 * and channel back at this manager, and gathers all channels into one flat list. StartTasks opens
 * a PTT session when a provider is set and then starts every task. StopTasks shuts down scoring,
 * the PTT session and the tasks, each in its own try block so that a failure in one step does not
 * skip the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welsaro.Components.PTT;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.Tasks.AudioQuality.Model;
using Welsaro.Components.Messages;

namespace Welsaro.Components.Tasks.AudioQuality
{
    public class AudioQualityTaskManager
    {
        #region Contructors

        /// <summary>
        /// The flag is written into the process-wide ScoringManager singleton, so the most recently
        /// constructed manager decides it for every user of that singleton.
        /// </summary>
        public AudioQualityTaskManager(bool isSWBPolqaLevelAlignmentEnabled = true)
        {
            Tasks = new List<IAudioQualityTask>();
            Channels = new List<IAudioQualityChannel>();

            // This holds only until CreateTasks, which replaces it with the info's
            // RuntimeSettings.
            this.RuntimeSettings = new RuntimeSettings();

            ScoringManager.Instance.IsSWBPolqaLevelAlignmentEnabled = isSWBPolqaLevelAlignmentEnabled;
        }

        #endregion

        #region Properties

        /// <summary>
        /// This is optional. When it is null, StartTasks opens no PTT session and PTTManager stays
        /// null.
        /// </summary>
        public IPTTProvider PTTProvider { get; set; }

        public List<IAudioQualityTask> Tasks { get; private set; }

        public List<IAudioQualityChannel> Channels { get; private set; }

        public EventLog EventLog { get; private set; }

        public RuntimeSettings RuntimeSettings { get; private set; }

        /// <summary>
        /// Because this is static, one value is shared by all managers in the process.
        /// </summary>
        public static bool IsPlaybackWindowOpen { get; set; }

        /// <summary>
        /// This returns the shared ScoringManager singleton rather than an instance owned by this
        /// manager.
        /// </summary>
        public ScoringManager ScoreManager
        {
            get 
            {
                return ScoringManager.Instance;
            }
        }

        internal PTTManager PTTManager { get; private set; }

        #endregion

        #region Public Methods

        public void CreateTasks(AudioQualityTaskManagerInfo info)
        {
            RuntimeSettings = info.RuntimeSettings;

            EventLog = new EventLog(this);

            ScoreManager.PKey = info.PKey;

            // The previous list is emptied before it is replaced, so any caller still holding it
            // sees an empty list.
            Tasks.Clear();
            Tasks = AudioQualityTaskFactory.CreateTasks(info);

            //build up the 'Channels' collection of individual AudioQualityChannel instances

            Channels.Clear();

            List<ChannelMetaData> audioChannels = new List<ChannelMetaData>();

            var alias = String.Empty;

            if (info.AudioServerInfo != null && !String.IsNullOrEmpty(info.AudioServerInfo.Alias))
                alias = info.AudioServerInfo.Alias;

            // Tasks and channels reach their manager through these back-references. Until
            // CreateTasks runs, Tasks is empty and StartTasks starts nothing.
            foreach (IAudioQualityTask task in Tasks)
            {
                task.TaskManager = this;

                foreach (IAudioQualityChannel channel in task.Channels)
                {
                    channel.TaskManager = this;

                    audioChannels.Add(channel.MetaData);

                    //also rememeber which channels we have...
                    Channels.Add(channel);
                }
            }
        }

        public void StartTasks(string logFilePath)
        {
            if (PTTProvider != null)
            {
                // Each start builds a new PTTManager, which StopTasks later uses to end the
                // session.
                PTTManager = new PTTManager(this);
                PTTManager.StartSession();
            }

            foreach (IAudioQualityTask task in Tasks)
            {
                task.Start(logFilePath);
            }
        }

        public int QueueCount
        {
            get
            {
                return (ScoreManager != null) ? ScoreManager.QueueCount : 0;
            }
        }

        public void StopTasks()
        {
            try
            {
                // Scoring is stopped only when its queue is empty. With results still pending, the
                // score manager keeps running, and QueueCount exposes how many are left.
                if ((ScoreManager != null) && (ScoreManager.QueueCount == 0))
                {
                    ScoreManager.Stop();
                }
            }
            catch (Exception ex)
            {
                LogTo.Error("Stop Score Manager", ex);
            }

            try
            {
                if (PTTManager != null)
                {
                    PTTManager.StopSession();
                }
            }
            catch (Exception ex)
            {
                LogTo.Error("Stop PTT Session", ex);
            }

            try
            {
                // An exception from one task ends this loop, so the tasks after it are not asked
                // to stop.
                foreach (IAudioQualityTask task in Tasks)
                {
                    task.Stop(true);
                }
            }
            catch (Exception ex)
            {
                LogTo.Error("Stop Tasks", ex);
            }
        }

        /// <summary>
        /// The search is linear. When indices repeat, the first matching channel wins, and null is
        /// returned when no channel matches.
        /// </summary>
        public IAudioQualityChannel GetChannelByIndex(uint channelIndex)
        {
            foreach (IAudioQualityChannel channel in Channels)
            {
                if (channel.LogicalChannelIndex == channelIndex)
                {
                    return channel;
                }
            }

            return null;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// The failure is reported only through the first channel. With no channels, nothing is
        /// reported.
        /// </summary>
        internal void HandlePTTStartSessionError()
        {
            //find the first channel
            IAudioQualityChannel channel = Channels.FirstOrDefault();

            if (channel != null)
                (channel as AudioQualityChannel).OnError("Failed to start PTT session");
        }

        #endregion

        static log4net.ILog LogTo = log4net.LogManager.GetLogger(string.Format("{0} ",   typeof(AudioQualityTaskManager).Name)); 
    }
}
