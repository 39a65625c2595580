/*
 * Runs the mobile audio-quality test as alternating source and record cycles, timed by the shared
 * UTC clock. A 5 ms timer signals the source event at seconds 0, 20 and 40 and the record event at
 * seconds 10, 30 and 50. A dedicated thread waits on those events and queues Source or Record on a
 * thread pool. Each pass stops every channel's current cycle item and starts a new one. With an
 * IMS client as the external device, channels 0, 2 and 4 also record on the IMS side during source
 * passes, while channels 1, 3 and 5 play the source file there during record passes.
 */
namespace Welsaro.Components.Tasks.AudioQuality
{
    using log4net;
    using Welsaro.Components.AudioServer;
    using Welsaro.Components.TaskFramework;
    using Welsaro.Components.Tasks.AudioQuality.Model;
    using Miroria.Components.Shared;
    using System;
    using System.IO;
    using System.Threading;
    using System.Windows;

    public class MobileAudioQualityExecutor : AudioQualityExecutorBase
    {
        private static ILog LogTo = LogManager.GetLogger(string.Format("{0} ", typeof(MobileAudioQualityExecutor).Name));

        private AudioServerManager _audioServerManager;
        private Timer _cycleTimer;
        private LandlineCallManager _landlineMgr;
        private object _lockObj = new object();
        /// <summary>
        /// Holds the cycle number of the last record pass; Record compares it with CurrentCycle so
        /// that at most one record pass runs per source cycle.
        /// </summary>
        private uint _recordCycle;
        private MobileAQTask _task;
        private MobileAQTaskDescriptor _taskDescriptor;

        public MobileAudioQualityExecutor(MobileAQTask task, AudioServerInfo audioServerInfo, MobileAQTaskDescriptor taskDescriptor, object scoringLock) : base(task.Channels, scoringLock)
        {
            this._task = task;
            this._taskDescriptor = taskDescriptor;
            this.MainThread = new Thread(new ThreadStart(this.MobileThread));
            this.MainThread.Priority = ThreadPriority.Highest;
            // Without audio server info no manager is created, and Start then gives each channel a
            // null AudioServerMgr.
            if (audioServerInfo != null)
            {
                this._audioServerManager = new AudioServerManager(audioServerInfo);
            }
        }

        public override void Start()
        {
            if (!base.IsRunning)
            {
                base.IsRunning = true;
                this._task.CurrentCycle = 0;
                if (this._audioServerManager != null)
                {
                    // The audio server is created only when no external device or the audio server
                    // itself is selected; any other device leaves it uncreated.
                    if ((this._taskDescriptor.SelectedExternalDevice == ExternalDevice.NONE) || this._taskDescriptor.SelectedExternalDevice.Equals(ExternalDevice.AudioServer))
                    {
                        this._audioServerManager.CreateAudioServer();
                    }
                }
                // The landline manager is built before the thread and timer start, so the first
                // Source pass can already look up landline info.
                this.InitializeLandlineSettings();
                foreach (IAudioQualityChannel channel in base.Channels)
                {
                    channel.AudioServerMgr = this._audioServerManager;
                    channel.Status = "Waiting";
                    channel.AudioChannel.Initialize();
                }
                base.IsRunning = true;
                this.MainThread.Start();

                // Seeding LastDateTime with the current time makes the timer callback skip the
                // rest of the current second.
                LastDateTime = SharedCompnentInfo.Instance.NomadDateTimeUtc;

                // The timer has a 5 ms due time and period; the callback does its own filtering by
                // second.
                this._cycleTimer = new Timer(new TimerCallback(this.CycleTimerCallback), null, 5, 5);
            }
        }

        private void CycleTimerCallback(object data)
        {
            DateTime now = SharedCompnentInfo.Instance.NomadDateTimeUtc;
            // Ticks within the same second return early, so only the first tick in a new second
            // updates LastDateTime.
            if (LastDateTime.Second == now.Second)
            {
                return;// have not yet reach next second
            }

            if (!IsRunning)
            {
                return;
            }

            LastDateTime = now;

            int currSec = now.Second;
            // Only seconds that are multiples of ten continue, which gives a 20-second period; for
            // example, second 20 triggers a source pass and second 30 triggers a record pass.
            if ((currSec % 10) != 0)
            {
                return;
            }

            if(!IsRunning)
            {
                return;
            }

            switch (currSec)
            {
                case 0:
                case 20:
                case 40:
                    {
                        // A positive CycleCount stops the task once that many cycles have run,
                        // while zero means no limit; the source event is still set after a stop.
                        if ((this._taskDescriptor.CycleCount > 0) && (this._task.CurrentCycle >= this._taskDescriptor.CycleCount))
                        {
                            this._task.Stop(false);
                        }
                        // The timestamp is captured before signalling, and Source hands it to each
                        // new SourceAudioCycle.
                        this.SourceCycleTimeStamp = base.GetTimestamp();
                        base.SourceEvent.Set();
                        break;
                    }
                case 10:
                case 30:
                case 50:
                    {
                        // No record pass is signalled before the first source pass, because
                        // CurrentCycle starts at zero.
                        if (this._task.CurrentCycle != 0)
                        {
                            this.RecordCycleTimeStamp = base.GetTimestamp();
                            base.RecordEvent.Set();
                        }
                        break;
                    }
            }
        }

        private void MobileThread()
        {
            int handleIndex;
            // Handle index 0 queues Source, index 1 queues Record, and index 2 ends the loop; the
            // loop also ends once IsRunning is false.
            while ((handleIndex = WaitHandle.WaitAny(base.MainThreadWaitHandles)) != 2)
            {
                if (!this.IsRunning)
                {
                    break;
                }
                switch (handleIndex)
                {
                    case 0:
                        ThreadPools.QueueUserWorkItem(new Action<object>(this.Source));
                        break;

                    case 1:
                        ThreadPools.QueueUserWorkItem(new Action<object>(this.Record));
                        break;
                }
            }

            // The timer is disposed when the thread leaves its loop, so no further ticks signal
            // the events.
            if (this._cycleTimer != null)
            {
                this._cycleTimer.Dispose();
                this._cycleTimer = null;
            }
        }

        private void Source(object data)
        {
            lock (this.SourceLock)
            {
                // CurrentCycle counts source passes and numbers both source and record cycles.
                this._task.CurrentCycle++;
                LogTo.InfoFormat("Current Source Cycle: {0}", this._task.CurrentCycle);
                // Every channel's active item is stopped before any new one starts, so no previous
                // cycle overlaps the new source pass.
                foreach (IAudioQualityChannel channel in base.Channels)
                {
                    if (channel.ActiveItem != null)
                    {
                        (channel.ActiveItem as AudioCycleBase).Stop(false);
                    }
                }
                foreach (IAudioQualityChannel channel in base.Channels)
                {
                    LandlineChannelInfo landlineInfo = null;
                    if (this._landlineMgr != null)
                    {
                        // Channels are matched by LogicalChannelIndex; landlineInfo stays null
                        // when there is no landline manager or no matching entry.
                        landlineInfo = this._landlineMgr.Channels.Find(c => c.LogicalChannelIndex == channel.LogicalChannelIndex);
                    }
                    
                    channel.ActiveItem = new SourceAudioCycle(base.ScoringLock, this._taskDescriptor.CollectUplinkFiles, channel, this.SourceCycleTimeStamp, this._task.CurrentCycle, this._audioServerManager, landlineInfo, 10u);
                    channel.ActiveItem.Start();
                    
                    
                    int chanIndex = Convert.ToInt16(channel.LogicalChannelIndex);
                    if (_taskDescriptor.SelectedExternalDevice.Equals(ExternalDevice.IMSClient))
                    {
                        // IMS recording runs only on channels 0, 2 and 4 during source passes, and
                        // Record mirrors this on channels 1, 3 and 5.
                        if(chanIndex == 0 || chanIndex == 2 || chanIndex == 4)
                        {
                            LogTo.DebugFormat("Recording IMS on Channel {0}", chanIndex);
                            this.RecordIms(channel);
                        }
                    }
                }
            }
        }

        private void Record(object data)
        {
            lock (this.RecordLock)
            {
                // Returns when this cycle number has already been recorded, so a repeated record
                // signal within one source cycle does nothing. Example: with CurrentCycle 4 and
                // _recordCycle 4, Record returns, and it runs again only after Source raises
                // CurrentCycle to 5.
                if (this._recordCycle >= this._task.CurrentCycle)
                {
                    return;
                }
                LogTo.InfoFormat("Current Record Cycle: {0}", this._task.CurrentCycle);
                this._recordCycle = this._task.CurrentCycle;
                foreach (IAudioQualityChannel channel in base.Channels)
                {
                    if (channel.ActiveItem != null)
                    {
                        (channel.ActiveItem as AudioCycleBase).Stop(false);
                    }
                }
                foreach (IAudioQualityChannel channel in base.Channels)
                {
                    channel.ActiveItem = new RecordAudioCycle(base.ScoringLock, channel, this.RecordCycleTimeStamp, this._recordCycle, 10u);
                    channel.ActiveItem.Start();
                    
                    int chanIndex = Convert.ToInt16(channel.LogicalChannelIndex);
                    if (_taskDescriptor.SelectedExternalDevice.Equals(ExternalDevice.IMSClient))
                    {
                        if (chanIndex == 1 || chanIndex == 3 || chanIndex == 5)
                        {
                            LogTo.DebugFormat("Sourcing IMS on Channel {0}", chanIndex);
                            this.SourceIms(channel);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts IMS playback of the task's source file for a channel that has an IMS client, and
        /// returns quietly otherwise.
        /// </summary>
        private void SourceIms(IAudioQualityChannel channel)
        {
            AudioQualityChannel aqChannel = channel as AudioQualityChannel;

            // aqchannel is mobile and has the ims object properly initialized
            if (aqChannel == null)
            {
                return;
            }
            if (aqChannel.ImsClient == null)
            {
                return;
            }

            LogTo.InfoFormat("Chan:{0}-Begin IMS sourcing, reg status is {1}", aqChannel.LogicalChannelIndex, aqChannel.ImsClient);

            // The root comes from ImsRemoteRecordPath.txt in the working directory when present,
            // and otherwise is the IMSClientMedia share on the host named by the client's SIP
            // value; the source file's name is appended. A playback failure is only logged.
            string fullPath = "";
            string filename = "ImsRemoteRecordPath.txt";
            if (File.Exists(filename))
            {
                // the "ImsRemoteRecordPath.txt" file exists (unsemanticly named for convenience), 
                // it only contains the shared path over the network to properly record the output
                fullPath = File.ReadAllText(filename);
            }
            else
            {
                // path to the local source file on the remote computer
                fullPath = @"\\" + aqChannel.ImsClient.SIP + @"\IMSClientMedia";
            }
            fullPath = fullPath + @"\" + Path.GetFileName(_taskDescriptor.SourceFilePath);

            if (!aqChannel.ImsClient.StartMediaPlayback(fullPath))
            {
                LogTo.ErrorFormat("Channel{0} failed to start sourcing on IMS Client", aqChannel.LogicalChannelIndex);
            }
        }

        /// <summary>
        /// Starts IMS recording into a folder named after the channel's log file without its
        /// extension, under the same root choice that SourceIms uses.
        /// </summary>
        private void RecordIms(IAudioQualityChannel channel)
        {
            AudioQualityChannel aqChannel = channel as AudioQualityChannel;

            // aqchannel is mobile and has the ims object properly initialized
            if (aqChannel == null)
            {
                return;
            }
            if (aqChannel.ImsClient == null)
            {
                return;
            }


            string fullpath = "";
            string filename = "ImsRemoteRecordPath.txt";
            if (File.Exists(filename))
            {
                // the "ImsRemoteRecordPath.txt" file exists (unsemanticly named for convenience), 
                // it only contains a shared path over the network to properly record the output
                fullpath = File.ReadAllText(filename).Trim() + @"\" + Path.GetFileNameWithoutExtension(channel.LogFilePath);
            }
            else
            {
                // Shared path to the computer the IMS is running on, to record the remote output locally
                fullpath = @"\\" + aqChannel.ImsClient.SIP + @"\IMSClientMedia\" + Path.GetFileNameWithoutExtension(channel.LogFilePath);
            }

            // The folder path is published in the shared IMS settings and created if it is
            // missing, before recording starts.
            SharedCompnentInfo.Instance.ImsSettings.RemoteRecordPath = fullpath;
            if (!Directory.Exists(fullpath))
            {
                Directory.CreateDirectory(fullpath);
            }

            // Example: channel 2 in cycle 5 records to "<folder>\Channel_2_cycle_5_IMS.wav"; a
            // failure is only logged.
            string recordPath = string.Format(@"{0}\Channel_{1}_cycle_{2}_IMS.wav", fullpath, channel.LogicalChannelIndex, this._task.CurrentCycle);
            if (!aqChannel.ImsClient.StartMediaRecording(recordPath))
            {
                LogTo.ErrorFormat("Channel{0} failed to start recording on IMS Client", aqChannel.LogicalChannelIndex);
            }
        }

        private void InitializeLandlineSettings()
        {
            // _landlineMgr stays null without landline settings, so Source then finds no landline
            // info for any channel.
            if (this._task.LandlineSettings != null)
            {
                this._landlineMgr = new LandlineCallManager(this._task.LandlineSettings, base.Channels);
            }
        }
    }
}
