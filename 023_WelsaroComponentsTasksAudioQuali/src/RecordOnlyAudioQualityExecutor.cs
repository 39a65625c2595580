/*
 * Runs record-only cycles aligned to ten-second boundaries of the shared clock. A 5 ms timer
 * notices each new second, and at seconds 0, 10, 20, 30, 40 and 50 it stamps RecordCycleTimeStamp
 * and sets RecordEvent. The main thread then queues Record on a pool thread, which stops each
 * channel's previous cycle so it is scored and starts a new 10-second RecordAudioCycle. The timer
 * also stops the task once the descriptor's cycle count is reached.
 */
namespace Welsaro.Components.Tasks.AudioQuality
{
    using Welsaro.Components.TaskFramework;
    using Welsaro.Components.TaskFramework.Tasks;
    using Welsaro.Components.TaskFramework.Tasks.Interfaces;
    using Model;
    using Miroria.Components.Shared;
    using System;
    using System.Threading;

    public class RecordOnlyAudioQualityExecutor : AudioQualityExecutorBase
    {
        private Timer _cycleTimer;
        private uint _recordCycle;
        private RecordOnlyAQTask _task;
        private RecordOnlyAQTaskDescriptor _taskDescriptor;

        public RecordOnlyAudioQualityExecutor(RecordOnlyAQTask task, RecordOnlyAQTaskDescriptor taskDescriptor, object scoringLock)
            : base(task.Channels, scoringLock)
        {
            _task = task;
            _taskDescriptor = taskDescriptor;
            
            this.MainThread = new Thread(this.RecordOnlyThread);
            this.MainThread.Priority = ThreadPriority.Highest;
        }

        public override void Start()
        {
            if (this.IsRunning)
            {
                return;
            }

            this.IsRunning = true;

            _task.CurrentCycle = 0;

            foreach (IAudioQualityChannel channel in this.Channels)
            {
                channel.Status = "Waiting";
                channel.AudioChannel.Initialize();
            }

            this.MainThread.Start();

            this.LastDateTime = SharedCompnentInfo.Instance.NomadDateTimeUtc;

            // Fires every 5 ms starting 5 ms after Start, so a new second is seen shortly after it
            // begins.
            _cycleTimer = new Timer(this.CycleTimerCallback, null, TimeSpan.FromMilliseconds(5), TimeSpan.FromMilliseconds(5));

        }

        private void CycleTimerCallback(object data)
        {
            var currentDateTime = SharedCompnentInfo.Instance.NomadDateTimeUtc;

            // Most ticks fall in the same second as the last one and return here, so the switch
            // runs about once per second.
            if (this.LastDateTime.Second == currentDateTime.Second)
            {
                return;
            }

            this.LastDateTime = currentDateTime;

            switch (currentDateTime.Second)
            {
                case 0:
                case 10:
                case 20:
                case 30:
                case 40:
                case 50:

                    // A CycleCount of 0 means no limit. Example: with 3, the boundary after the
                    // third Record finds CurrentCycle at 3 and stops the task instead of
                    // recording.
                    if (_taskDescriptor.CycleCount > 0 && _task.CurrentCycle >= _taskDescriptor.CycleCount)
                    {
                        _task.Stop(false);
                        return;
                    }

                    RecordCycleTimeStamp = GetTimestamp();
                    this.RecordEvent.Set();
                    break;
            }
        }

        private void RecordOnlyThread()
        {
            int index;
            // Index 1 queues a recording round and index 2 ends the loop; the timer is disposed
            // once the loop exits.
            while ((index = WaitHandle.WaitAny(this.MainThreadWaitHandles)) != 2)
            {
                if (index == 1)
                {
                    ThreadPools.QueueUserWorkItem(this.Record);
                }
            }

            if (_cycleTimer != null)
            {
                _cycleTimer.Dispose();
                _cycleTimer = null;
            }
        }

        private void Record(object data)
        {
            lock (this.RecordLock)
            {
                _task.CurrentCycle++;
                // Guards against running the same cycle twice; the counter is advanced before the
                // check.
                if (_recordCycle >= _task.CurrentCycle)
                {
                    return;
                }

                _recordCycle = _task.CurrentCycle;

                foreach (IAudioQualityChannel channel in this.Channels)
                {
                    // The previous cycle is stopped with stoppedExternally false, so its recording
                    // is scored before the new one starts.
                    if (channel.ActiveItem != null)
                    {
                        (channel.ActiveItem as AudioCycleBase).Stop(false);
                    }

                    // Every channel gets a new 10-second cycle, stamped with the boundary time and
                    // sharing this round's cycle number.
                    channel.ActiveItem = new RecordAudioCycle(
                        ScoringLock,
                        channel, 
                        RecordCycleTimeStamp, 
                        _recordCycle, 
                       10);

                    channel.ActiveItem.Start();

                    channel.Status = "Recording";
                }
            }
        }
    }
}
