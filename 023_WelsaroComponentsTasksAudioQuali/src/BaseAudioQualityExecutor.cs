/*
 * Schedules alternating record and source cycles on the channels of a base-mode task from a shared
 * wall clock. A 5 ms timer watches the clock and acts once per new second, and only on multiples
 * of ten. On seconds 0, 20 and 40 it stops the active items and signals a record phase; on 10, 30
 * and 50 it signals a source phase. A high-priority thread waits on the base wait handles and
 * queues Record or Source to the thread pool, and each of these starts new cycle items on the
 * channels that are not paused. When landline settings exist, telephony channels can put the
 * schedule into hibernation, and a detected ring lifts it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Welsaro.Components.Tasks.AudioQuality.Model;
using Welsaro.Components.TaskFramework.Tasks.Interfaces;

namespace Welsaro.Components.Tasks.AudioQuality
{
    public class BaseAudioQualityExecutor : AudioQualityExecutorBase
    {
        private static log4net.ILog LogTo = log4net.LogManager.GetLogger(string.Format("{0} ", typeof(BaseAudioQualityExecutor).Name));
        private Timer _cycleTimer;
        private bool _isInHibernate;
        private LandlineCallManager _landlineMgr;
        private uint _sourceCycle;
        private BaseAQTask _task;
        private BaseModeAQTaskDescriptor _taskDescriptor;

        /// <summary>
        /// Source and Record skip the channels in this list. The constructor fills it with every
        /// channel and Start empties it.
        /// </summary>
        private List<IAudioQualityChannel> _pausedChannels;

        public BaseAudioQualityExecutor(BaseAQTask task, BaseModeAQTaskDescriptor taskDescriptor, object scoringLock)
            : base(task.Channels, scoringLock)
        {
            _task = task;
            _taskDescriptor = taskDescriptor;
            // MainThread is only started in Start, after the channels are initialised.
            MainThread = new Thread(BaseThread);
            MainThread.Priority = System.Threading.ThreadPriority.Highest;

            _pausedChannels = new List<IAudioQualityChannel>();

            _pausedChannels.AddRange(task.Channels);
        }

        public override void Start()
        {
            if (IsRunning)
            {
                return;
            }

            IsRunning = true;
            // Record increments this counter and Source compares against it, so after the reset
            // the first record phase produces cycle 1 and no source phase runs before it.
            _task.CurrentCycle = 0;
            InitializeLandlineSettings();
            foreach (IAudioQualityChannel channel in Channels)
            {
                channel.Status = "Waiting";
                channel.AudioChannel.Initialize();
            }
            MainThread.Start();
            LastDateTime = Miroria.Components.Shared.SharedCompnentInfo.Instance.NomadDateTimeUtc;
            _cycleTimer = CreateCycleTimer();

            // Clears the pause list, so every channel takes part from the first phase, including
            // channels paused before Start.
            _pausedChannels.RemoveAll(u => { return true; });
        }

        private void CycleTimerCallback(object data)
        {
            DateTime dateTimeNowUtc = Miroria.Components.Shared.SharedCompnentInfo.Instance.NomadDateTimeUtc;
            // The timer fires every 5 ms, so this check lets the rest of the method run at most
            // once per wall-clock second.
            if (LastDateTime.Second == dateTimeNowUtc.Second)
            {
                return;
            }
            LastDateTime = dateTimeNowUtc;
            int seconds = dateTimeNowUtc.Second;

            if (seconds % 10 != 0)
            {
                return;
            }

            // Checked on each ten-second mark; while hibernating, neither phase is signalled.
            _isInHibernate = CheckForHibernate();
            if (_isInHibernate)
            {
                return;
            }

            switch (seconds)
            {
                case 0:
                case 20:
                case 40:
                    // A CycleCount of zero means no limit. Example: with CycleCount 3, the record
                    // phase that would start cycle 4 finds CurrentCycle 3 and stops the task
                    // instead.
                    if (_taskDescriptor.CycleCount != 0 && _task.CurrentCycle >= _taskDescriptor.CycleCount)
                    {
                        _task.Stop(false);
                        break;
                    }
                    foreach (IAudioQualityChannel channel in Channels)
                    {
                        if (channel.ActiveItem != null)
                        {
                            (channel.ActiveItem as AudioCycleBase).Stop(false);
                        }
                    }
                    // The timestamp is stored before the event is set, so the queued Record reads
                    // this value.
                    RecordCycleTimeStamp = GetTimestamp();
                    RecordEvent.Set();
                    break;
                case 10:
                case 30:
                case 50:
                    // No source phase runs until the first record phase has produced cycle 1.
                    if (_task.CurrentCycle == 0)
                    {
                        break;
                    }
                    foreach (IAudioQualityChannel channel in Channels)
                    {
                        if (channel.ActiveItem != null)
                        {
                            (channel.ActiveItem as AudioCycleBase).Stop(false);
                        }
                    }
                    SourceCycleTimeStamp = GetTimestamp();
                    SourceEvent.Set();
                    break;
            }
        }

        private void BaseThread()
        {
            int index;
            // Index 0 queues Source and index 1 queues Record. A return of 2 ends the loop, after
            // which the cycle timer is disposed.
            while ((index = WaitHandle.WaitAny(MainThreadWaitHandles)) != 2)
            {
                switch (index)
                {
                    case 0:
                        ThreadPools.QueueUserWorkItem(Source);
                        break;
                    case 1:
                        ThreadPools.QueueUserWorkItem(Record);
                        break;
                }
            }

            KillCycleTimer();
        }

        private Timer CreateCycleTimer()
        {
            // Fires first after 5 ms and then every 5 ms; the callback filters these ticks down to
            // once per second.
            return new Timer(CycleTimerCallback, null, TimeSpan.FromMilliseconds(5), TimeSpan.FromMilliseconds(5));
        }

        private void KillCycleTimer()
        {
            if (_cycleTimer != null)
            {
                _cycleTimer.Dispose();
                _cycleTimer = null;
            }
        }

        private void Source(object data)
        {
            lock (SourceLock)
            {
                // _sourceCycle remembers the last cycle sourced, so each cycle is sourced at most
                // once. For example, after Record makes cycle 2, the first Source sets
                // _sourceCycle to 2, and a second Source before the next record phase returns
                // here.
                if (_sourceCycle >= _task.CurrentCycle)
                {
                    return;
                }

                List<IAudioQualityChannel> channels = Channels.Where(channel => 
                    !_pausedChannels.Exists(qualityChannel => qualityChannel.LogicalChannelIndex == channel.LogicalChannelIndex)).ToList();
                // When every channel is paused, _sourceCycle is left unchanged.
                if (!channels.Any())
                {
                    return;
                }

                _sourceCycle = _task.CurrentCycle;
                foreach (IAudioQualityChannel channel in channels)
                {
                    LandlineChannelInfo landlineInfo = null;
                    if (_landlineMgr != null)
                    {
                        // landlineInfo stays null when there is no landline manager or no
                        // telephony entry matches this channel's logical index.
                        landlineInfo = _landlineMgr.Channels.Find(c => c.LogicalChannelIndex == channel.LogicalChannelIndex);
                    }

                    channel.ActiveItem = new SourceAudioCycle(ScoringLock, false, channel, SourceCycleTimeStamp, _sourceCycle, null, landlineInfo, 10);
                    channel.ActiveItem.Start();
                }
            }
        }

        private void Record(object data)
        {
            lock (RecordLock)
            {
                List<IAudioQualityChannel> channels = Channels.Where(channel =>
                    !_pausedChannels.Exists(qualityChannel => qualityChannel.LogicalChannelIndex == channel.LogicalChannelIndex)).ToList();
                // With every channel paused the cycle counter does not advance, so paused time
                // adds no cycles toward CycleCount.
                if (!channels.Any())
                {
                    return;
                }

                _task.CurrentCycle++;
                LogTo.InfoFormat("Current Cycle: {0}", _task.CurrentCycle);
                foreach (IAudioQualityChannel channel in channels)
                {
                    channel.ActiveItem = new RecordAudioCycle(ScoringLock, channel, RecordCycleTimeStamp, _task.CurrentCycle, 10);
                    channel.ActiveItem.Start();
                }
            }
        }

        private bool AreAllTelephonyChannelsOnHook()
        {
            if (_landlineMgr == null)
            {
                // Without a landline manager this reports false, but a manager with no telephony
                // channels yields true.
                return false;
            }

            foreach (LandlineChannelInfo info in _landlineMgr.Channels)
            {
                if (!info.IsChannelOnHook())
                {
                    return false;
                }
            }

            return true;
        }

        private void InitializeLandlineSettings()
        {
            if (_task.LandlineSettings != null)
            {
                // The manager is only created when the task has landline settings; otherwise
                // CheckForHibernate always reports false.
                _landlineMgr = new LandlineCallManager(_task.LandlineSettings, Channels);
                foreach (LandlineChannelInfo landline in _landlineMgr.Channels)
                {
                    landline.RingDetected += OnLandlineRingDetected;
                }
            }
        }

        private void OnLandlineRingDetected(object sender, EventArgs e)
        {
            if (_landlineMgr == null)
            {
                return;
            }

            // A ring on any landline channel resets the hibernation state of every channel and
            // clears the flag; the next ten-second mark recomputes the flag.
            _landlineMgr.ClearHibernationStates();
            _isInHibernate = false;
        }

        private bool CheckForHibernate()
        {
            if (_landlineMgr == null)
            {
                return false;
            }

            return _landlineMgr.IsReadyForHibernate();
        }


        public void PauseChannel(uint index)
        {
            IAudioQualityChannel channel = Channels.FirstOrDefault(qualityChannel => qualityChannel.LogicalChannelIndex == index);
            if (channel != null)
            {
                // Status is set to Waiting even when the channel is already paused; an unknown
                // index changes nothing.
                channel.Status = "Waiting";

                if (_pausedChannels.Contains(channel))
                {
                    return;
                }

                _pausedChannels.Add(channel);
            }
        }

        public void ResumeChannel(uint index)
        {
            IAudioQualityChannel channel = Channels.FirstOrDefault(qualityChannel => qualityChannel.LogicalChannelIndex == index);
            if (channel != null)
            {
                if (!_pausedChannels.Contains(channel))
                {
                    return;
                }

                // Takes effect from the next source or record phase. An unknown index, or a
                // channel that is not paused, is ignored.
                _pausedChannels.Remove(channel);
            }
        }
    }
}
