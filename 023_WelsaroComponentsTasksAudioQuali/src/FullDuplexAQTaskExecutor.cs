/*
 * Drives full-duplex cycles on every channel from the shared wall clock. A 5 ms timer acts once
 * per new second: every 15th second in the conversation scenario and every 10th otherwise. On each
 * mark it either stops the task once the cycle limit is reached, or stamps the time and signals
 * the source event. A high-priority thread turns that signal into a queued work item, which
 * advances the cycle counter, stops each channel's current item and starts a new one chosen by
 * scenario, device role and the second of the timestamp. Every channel runs every cycle, with no
 * pause list or landline handling.
 */
using System;
using System.Threading;
using Welsaro.Components.Tasks.AudioQuality.Model;
using Welsaro.Components.TaskFramework.Tasks.Interfaces;

namespace Welsaro.Components.Tasks.AudioQuality
{
    public class FullDuplexAQTaskExecutor : AudioQualityExecutorBase
    {
        private static log4net.ILog LogTo = log4net.LogManager.GetLogger(string.Format("{0} ", typeof(FullDuplexAQTaskExecutor).Name));
        private Timer _cycleTimer;
        private uint _sourceCycle;
        private FullDuplexAQTask _task;
        private AQFullDuplexTaskDescriptor _taskDescriptor;

        public FullDuplexAQTaskExecutor(FullDuplexAQTask task, AQFullDuplexTaskDescriptor taskDescriptor,
            object scoringLock) : base(task.Channels, scoringLock)
        {
            _task = task;
            _taskDescriptor = taskDescriptor;
            MainThread = new Thread(FullDuplexThread);
            MainThread.Name = "FullDuplexThread";
            MainThread.Priority = System.Threading.ThreadPriority.Highest;
        }

        public override void Start()
        {
            if (IsRunning)
            {
                return;
            }
            IsRunning = true;
            // Reset so that the first signalled mark produces cycle 1.
            _task.CurrentCycle = 0;
            foreach (IAudioQualityChannel channel in Channels)
            {
                channel.Status = "Waiting";
                channel.AudioChannel.Initialize();
            }
            MainThread.Start();
            LastDateTime = Miroria.Components.Shared.SharedCompnentInfo.Instance.NomadDateTimeUtc;
            // Same 5 ms period as the base executor; the callback filters these ticks to once per
            // second.
            _cycleTimer = new Timer(CycleTimerCallback, null, TimeSpan.FromMilliseconds(5), TimeSpan.FromMilliseconds(5));
        }

        private void CycleTimerCallback(object data)
        {
            DateTime dateTimeNowUtc = Miroria.Components.Shared.SharedCompnentInfo.Instance.NomadDateTimeUtc;
            // Stops the many 5 ms ticks within one second from acting more than once.
            if (LastDateTime.Second == dateTimeNowUtc.Second)
            {
                return;
            }
            LastDateTime = dateTimeNowUtc;

            int seconds = dateTimeNowUtc.Second;

            // Conversation marks fall on seconds 0, 15, 30 and 45; the other scenarios use 0, 10,
            // 20, 30, 40 and 50.
            if (_taskDescriptor.Scenario == DuplexScenario.CONVERSATION)
            {
                if (seconds % 15 != 0)
                    return;
            }
            else
            {
                if (seconds % 10 != 0)
                    return;
            }

            // Zero means unlimited, and every mark checks the limit. For example, with CycleCount
            // 4 the fifth mark after start finds CurrentCycle 4 and stops the task instead of
            // signalling.
            if (_taskDescriptor.CycleCount != 0 && _task.CurrentCycle >= _taskDescriptor.CycleCount)
            {
                _task.Stop(false);
                return;
            }

            SourceCycleTimeStamp = GetTimestamp();
            SourceEvent.Set();
        }

        private void FullDuplexThread()
        {
            int index;
            // Only index 0 starts work. A return of 2 ends the loop and disposes the timer, and
            // any other index is ignored.
            while ((index = WaitHandle.WaitAny(MainThreadWaitHandles)) != 2)
            {
                if (index == 0)
                {
                    ThreadPools.QueueUserWorkItem(AssignWorkItemThread);
                }
            }

            if (_cycleTimer != null)
            {
                _cycleTimer.Dispose();
                _cycleTimer = null;
            }
        }

        private void AssignWorkItemThread(object data)
        {
            lock (SourceLock)
            {
                // Each signal advances the cycle, and _sourceCycle copies it so the builders below
                // label the new items with the new number.
                _task.CurrentCycle++;
                _sourceCycle = _task.CurrentCycle;
                LogTo.InfoFormat("Current Cycle: {0}", _task.CurrentCycle);
                foreach (IAudioQualityChannel channel in Channels)
                {
                    // The previous item is stopped with stoppedExternally false, so a
                    // DuplexAudioCycle queues its score task before the replacement starts.
                    if (channel.ActiveItem != null)
                    {
                        (channel.ActiveItem as AudioCycleBase).Stop(false);
                    }
                    channel.ActiveItem = CreateNextWorkItem(channel);
                    channel.ActiveItem.Start();
                }
            }
        }

        private ITaskWorkItem CreateNextWorkItem(IAudioQualityChannel channel)
        {
            switch (_taskDescriptor.Scenario)
            {
                case DuplexScenario.CONVERSATION:
                    return CreateNextConversationWorkItem(channel);
                case DuplexScenario.DUPLEX_SILENCE:
                    return CreateNextDuplexSilenceWorkItem(channel);
                case DuplexScenario.NOISE_ECHO:
                    return CreateNextNoiseEchoWorkItem(channel);
                case DuplexScenario.SILENT_ECHO:
                    return CreateNextSilentEchoWorkItem(channel);
            }

            // Any scenario not listed above yields null.
            return null;
        }

        private ITaskWorkItem CreateNextConversationWorkItem(IAudioQualityChannel channel)
        {
            // Conversation plays the aux source and scores it against the aux reference, on a
            // 15-second cycle matching its 15-second marks.
            return new DuplexAudioCycle(ScoringLock, channel, SourceCycleTimeStamp, _sourceCycle, _taskDescriptor.AuxSourceFilePath,
                _taskDescriptor.AuxReferenceFilePath, 15, false);
        }

        private ITaskWorkItem CreateNextDuplexSilenceWorkItem(IAudioQualityChannel channel)
        {
            // The reference file is both played and used as the scoring reference, on a 10-second
            // cycle.
            return new DuplexAudioCycle(ScoringLock, channel, SourceCycleTimeStamp, _sourceCycle, _taskDescriptor.ReferenceFilePath,
                _taskDescriptor.ReferenceFilePath, 10, false);
        }

        private ITaskWorkItem CreateNextNoiseEchoWorkItem(IAudioQualityChannel channel)
        {
            ITaskWorkItem taskWorkItem = null;

            // The phase comes from the second of SourceCycleTimeStamp; any second other than the
            // six listed leaves the result null.
            switch (SourceCycleTimeStamp.Second)
            {
                case 0:
                case 20:
                case 40:
                    // On 0, 20 and 40, device A plays the aux source normally while device B plays
                    // the reference with echo recording; on 10, 30 and 50 the roles swap.
                    switch (_taskDescriptor.DeviceRole)
                    {
                        case DuplexRole.DEVICE_A:
                            taskWorkItem = new DuplexAudioCycle(ScoringLock, channel, SourceCycleTimeStamp, _sourceCycle,
                                _taskDescriptor.AuxSourceFilePath, _taskDescriptor.ReferenceFilePath, 10, false);
                            break;
                        case DuplexRole.DEVICE_B:
                            taskWorkItem = new DuplexAudioCycle(ScoringLock, channel, SourceCycleTimeStamp, _sourceCycle,
                                _taskDescriptor.ReferenceFilePath, _taskDescriptor.ReferenceFilePath, 10, true);
                            break;
                    }
                    break;
                case 10:
                case 30:
                case 50:
                    switch (_taskDescriptor.DeviceRole)
                    {
                        case DuplexRole.DEVICE_A:
                            taskWorkItem = new DuplexAudioCycle(ScoringLock, channel, SourceCycleTimeStamp, _sourceCycle,
                                _taskDescriptor.ReferenceFilePath, _taskDescriptor.ReferenceFilePath, 10, true);
                            break;
                        case DuplexRole.DEVICE_B:
                            taskWorkItem = new DuplexAudioCycle(ScoringLock, channel, SourceCycleTimeStamp, _sourceCycle,
                                _taskDescriptor.AuxSourceFilePath, _taskDescriptor.ReferenceFilePath, 10, false);
                            break;
                    }
                    break;
            }

            return taskWorkItem;
        }

        private ITaskWorkItem CreateNextSilentEchoWorkItem(IAudioQualityChannel channel)
        {
            ITaskWorkItem taskWorkItem = null;

            // Uses the same phase split as the noise echo case, based on the timestamp's second.
            switch (SourceCycleTimeStamp.Second)
            {
                case 0:
                case 20:
                case 40:
                    // One device plays the reference with echo recording while the other only
                    // records: A plays on 0, 20 and 40, and B plays on 10, 30 and 50.
                    switch (_taskDescriptor.DeviceRole)
                    {
                        case DuplexRole.DEVICE_A:
                            taskWorkItem = new DuplexAudioCycle(ScoringLock, channel, SourceCycleTimeStamp, _sourceCycle,
                                _taskDescriptor.ReferenceFilePath, _taskDescriptor.ReferenceFilePath, 10, true);
                            break;
                        case DuplexRole.DEVICE_B:
                            taskWorkItem = new RecordAudioCycle(ScoringLock, channel, SourceCycleTimeStamp, _sourceCycle, 10);
                            break;
                    }
                    break;
                case 10:
                case 30:
                case 50:
                    switch (_taskDescriptor.DeviceRole)
                    {
                        case DuplexRole.DEVICE_A:
                            taskWorkItem = new RecordAudioCycle(ScoringLock, channel, SourceCycleTimeStamp, _sourceCycle, 10);
                            break;
                        case DuplexRole.DEVICE_B:
                            taskWorkItem = new DuplexAudioCycle(ScoringLock, channel, SourceCycleTimeStamp, _sourceCycle,
                                _taskDescriptor.ReferenceFilePath, _taskDescriptor.ReferenceFilePath, 10, true);
                            break;
                    }
                    break;
            }

            return taskWorkItem;
        }
    }
}
