/*
 * Abstract base for audio quality tasks that a UI observes through ViewModelBase property
 * notifications and task events. The constructor writes the session and campaign GUIDs into each
 * caller-supplied descriptor's metadata and then builds one channel per descriptor through
 * ChannelFactory. Start resets CurrentCycle to 0, which pushes the value to every channel and
 * raises CycleChanged. It then starts each channel and raises TaskStarted. Stop flags and stops
 * each channel and then raises TaskCompleted. Subclasses report progress and problems through the
 * protected On* helpers, each of which raises its event only when there are subscribers.
 */
using System;
using System.Collections.Generic;
using Welsaro.Components.GPS;
using Welsaro.Components.TaskFramework.Tasks;
using Miroria.Components.Shared;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.Tasks.AudioQuality.Model;
using Welsaro.Components.MVVM;
using Welsaro.Components.TaskFramework.Tasks.Interfaces;

namespace Welsaro.Components.Tasks.AudioQuality
{    
    public abstract class AudioQualityTaskBase : ViewModelBase, IAudioQualityTask
    {
        /// <summary>
        /// The logger name is the type name followed by a trailing space, from the format string.
        /// </summary>
        private static log4net.ILog LogTo = log4net.LogManager.GetLogger(string.Format("{0} ", typeof(AudioQualityTaskBase).Name));
                
        public abstract string TaskName { get; }

        public AudioQualityTaskManager TaskManager
        {
            get;
            set;
        }

        public List<IAudioQualityChannel> Channels
        {
            get;
            private set;
        }

        protected object ScoringLock { get; private set; }

        /// <summary>
        /// TaskID is always set to "0". The scoring lock is shared with whoever created the task,
        /// so tasks built from the same factory call synchronise scoring on one object.
        /// </summary>
        protected AudioQualityTaskBase(TaskDescriptor taskDescriptor, List<AudioQualityChannelDescriptor> channelDescriptors, TelephonySettings landlineSettings, Guid sessionGuid, Guid campaignGuid, object scoringLock)
        {
            this.SessionGuid = sessionGuid;
            this.CampaignGuid = campaignGuid;                       

            this.ScoringLock = scoringLock;

            this.TaskDescriptor = taskDescriptor;
            this.TaskID = "0";

            this.LandlineSettings = landlineSettings;

            this.Channels = new List<IAudioQualityChannel>();
            
            foreach (var channelDescriptor in channelDescriptors)
            {
                // This changes the caller's descriptor objects. The GUIDs are written before
                // ChannelFactory.Create so the new channel sees them, and the campaign GUID goes
                // into the metadata's TaskGuid field.
                channelDescriptor.MetaData.SessionGuid = this.SessionGuid;
                channelDescriptor.MetaData.TaskGuid = this.CampaignGuid;

                IAudioQualityChannel channel = ChannelFactory.Create(channelDescriptor);
                this.Channels.Add(channel);
            }
        }
        
        public Guid SessionGuid
        {
            get;
            private set;
        }

        public Guid CampaignGuid
        {
            get;
            private set;
        }

        
        private uint _currentCycle;
        /// <summary>
        /// The setter copies the value to every channel, then raises PropertyChanged and
        /// CycleChanged in that order. It does this even when the new value equals the old one.
        /// </summary>
        public uint CurrentCycle
        {
            get
            {
                return this._currentCycle;
            }
            set
            {
                this._currentCycle = value;

                if (this.Channels != null)
                {
                    foreach (IAudioQualityChannel channel in this.Channels)
                    {
                        channel.CurrentCycle = this._currentCycle;
                    }
                }

                this.OnPropertyChanged("CurrentCycle");
                
                //Notify the UI of the CurrentCycle Change
                this.OnCycleChanged();

            }
        }

        private string _status;
        public string Status
        {
            get
            {
                return this._status;
            }
            // Status is raised through PropertyChanged on every set, including a set to the same
            // value.
            protected set//we dont want the UI changing this
            {
                this._status = value;
                this.OnPropertyChanged("Status");
            }
        }

        public TelephonySettings LandlineSettings
        {
            get;
            private set;
        }
                
        public event EventHandler<RecordCycleCompleteEventArgs> RecordCycleCompleted;

        public event EventHandler<SourceCycleCompleteEventArgs> SourceCycleCompleted;

        public event TaskMessageEventHandler TaskErrorMessage;

        public event TaskMessageEventHandler TaskWarningMessage;

        #region IAudioQualityTask Impl        

        public virtual void Start(string logFilePath)
        {
            LogTo.InfoFormat("Starting");

            // Resetting the cycle here runs before the channels start, so each channel already
            // holds cycle 0 when its Start is called.
            this.CurrentCycle = 0;
            
            foreach(IAudioQualityChannel channel in this.Channels)
            {
                channel.Start(logFilePath, this.SessionGuid, this.CampaignGuid);
            }            

            if (TaskStarted != null)
            {
                TaskStarted(this, new TaskStartedEventArgs(SharedCompnentInfo.Instance.NomadDateTimeUtc));
            }            
        }

        public void Pause()
        {
            throw new NotSupportedException();
        }

        public virtual void Stop(bool stoppedExternally)
        {
            LogTo.InfoFormat("Stopping");

            foreach (IAudioQualityChannel channel in this.Channels)
            {
                // The flag is set before Stop so the channel can read it while it stops.
                channel.StoppedExternally = stoppedExternally;
                channel.Stop();
            }
            
            // TaskCompleted is raised only after every channel's Stop has returned.
            if (TaskCompleted != null)
            {
                TaskCompleted(this, new TaskCompletedEventArgs(SharedCompnentInfo.Instance.NomadDateTimeUtc));
            }
        }

        public event TaskCompletedEventHandler TaskCompleted;

        public TaskDescriptor TaskDescriptor { get; set; }
        public string TaskID { get; set; }

        public event TaskMessageEventHandler TaskMessage;

        public event TaskStartedEventHandler TaskStarted;
        
        #endregion

        #region Protected

        protected void OnRecordCycleCompleted(RecordCycleCompleteEventArgs eventArgs)
        {
            if (this.RecordCycleCompleted != null)
            {
                this.RecordCycleCompleted(this, eventArgs);
            }
        }

        protected void OnSourceCycleCompleted(SourceCycleCompleteEventArgs eventArgs)
        {
            if (this.SourceCycleCompleted != null)
            {
                this.SourceCycleCompleted(this, eventArgs);
            }
        }

        protected void OnTaskWarning(TaskMessageEventArgs eventArgs)
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            TaskMessageEventHandler handler = this.TaskWarningMessage;

            if (handler != null)
            {
                handler(this, eventArgs);                
            }
        }

        protected void OnTaskError(TaskMessageEventArgs eventArgs)
        {
            TaskMessageEventHandler handler = this.TaskErrorMessage;

            if (handler != null)
            {
                handler(this, eventArgs);
            }
        }

        #endregion

        public event EventHandler<GenericEventArgs<uint>> CycleChanged;

        /// <summary>
        /// The event argument carries the CurrentCycle value read when the event is raised.
        /// </summary>
        private void OnCycleChanged()
        {
            EventHandler<GenericEventArgs<uint>> handler = this.CycleChanged;

            if (handler != null)
            {
                handler(this, new GenericEventArgs<uint>(this.CurrentCycle));
            }
        }
    }
}
