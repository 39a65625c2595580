/*
 * Drives repeated source-only cycles on a 10-second rhythm taken from the shared clock. A 5 ms
 * timer watches for each new second that is a multiple of 10, records the cycle timestamp and
 * signals SourceEvent. A highest-priority main thread waits on the handles and queues Source onto
 * the thread pool. Under SourceLock, Source increments the cycle count and, on every channel,
 * stops the active cycle and starts a new SourceAudioCycle. When a positive CycleCount is reached,
 * the timer callback stops the whole task.
 */
using System.Threading;
using Miroria.Components.Shared;
using Welsaro.Components.Tasks.AudioQuality.Model;
using Welsaro.Components.TaskFramework.Tasks.Interfaces;
using Welsaro.Components.TaskFramework.Tasks;
using System;

namespace Welsaro.Components.Tasks.AudioQuality
{
    public class SourceOnlyAudioQualityExecutor : AudioQualityExecutorBase
    {
        private static readonly log4net.ILog LogTo = log4net.LogManager.GetLogger(string.Format("{0} ", typeof(SourceOnlyAudioQualityExecutor).Name));
        Timer _cycleTimer;
        SourceOnlyAQTask _task;
        SourceOnlyAQTaskDescriptor _taskDescriptor;

        public SourceOnlyAudioQualityExecutor(SourceOnlyAQTask task, SourceOnlyAQTaskDescriptor taskDescriptor, Object scoringLock)
                 : base(task.Channels, scoringLock)
        {
            _task = task;
            _taskDescriptor = taskDescriptor;
            // The thread is created here but started only by Start.
            MainThread = new Thread(SourceOnlyThread);
            MainThread.Priority = ThreadPriority.Highest;
        }

        public override void Start()
        {
            // Makes a repeated Start call do nothing, so the thread is never started twice.
            if (IsRunning)
            {
                return;
            }
            IsRunning = true;
            // Resetting to zero lets Source number the first cycle as 1.
            _task.CurrentCycle = 0;

            foreach (IAudioQualityChannel channel in Channels)
            {
                channel.Status = "Waiting";
                channel.AudioChannel.Initialize();
            }

            // Start the main thread
            MainThread.Start();

            //Start Timer
            LastDateTime = DateTime.UtcNow;
            
            // Polls every 5 ms so a change of second on the shared clock is noticed within a few
            // milliseconds.
            _cycleTimer = new Timer(CycleTimerCallback, null, TimeSpan.FromMilliseconds(5), TimeSpan.FromMilliseconds(5));
        }

        private void CycleTimerCallback(object data)
        {
            // Once IsRunning is false, the next tick disposes the timer and aborts the main
            // thread; any exception from this is swallowed.
            if (!IsRunning)
            {
                try
                {
                    _cycleTimer.Dispose();
                    _cycleTimer = null;
                    MainThread.Abort();
                    return;
                }
                catch
                {
                }
            }
            var utcTime = SharedCompnentInfo.Instance.NomadDateTimeUtc;
            // Each clock second is handled once. For example, if the last tick saw second 9 and
            // this one sees 10, processing continues; further ticks during second 10 return here.
            if (LastDateTime.Second == utcTime.Second)
            {
                return;
            }
            LastDateTime = utcTime;

            int second = utcTime.Second;
            // Only seconds 0, 10, 20, 30, 40 and 50 get past this check, so every case of the
            // switch below does the same work.
            if ((second % 10) != 0)
            {
                return;
            }

            switch (second)
            {
                case 0:
                case 10:
                case 20:
                case 30:
                case 40:
                case 50:  // Sourcing
                    // A CycleCount of 0 means no limit. With CycleCount 5, the tick that finds
                    // CurrentCycle at 5 stops the task. SourceEvent is still set afterwards, but
                    // Source checks IsRunning again under its lock.
                    if (_taskDescriptor.CycleCount > 0 && _task.CurrentCycle >= _taskDescriptor.CycleCount)
                    {
                        //Task is complete
                        _task.Stop(false);

                    }
                    SourceCycleTimeStamp = GetTimestamp();
                    SourceEvent.Set();
                    break;
            }
        }

        private void SourceOnlyThread()
        {
            int waitHandleIndex;
            // Loops until the thread-exit handle is signaled; any other index except the source
            // event is ignored.
            while ((waitHandleIndex = WaitHandle.WaitAny(MainThreadWaitHandles)) != THREAD_EXIT_EVENT_INDEX)
            {
                switch (waitHandleIndex)
                {
                    case SOURCE_EVENT_INDEX:
                        // Source is queued so that this loop returns to waiting at once.
                        ThreadPools.QueueUserWorkItem(Source);
                        break;
                }
            }

            //Stop Timer
            if (_cycleTimer != null)
            {
                // Disposing the timer on exit ends the polling once the main thread leaves its
                // loop.
                _cycleTimer.Dispose();
                _cycleTimer = null;
            }
        }

        private void Source(object data)
        {
            // SourceLock keeps queued Source calls from overlapping, so cycle numbers and channel
            // swaps happen one at a time.
            lock (SourceLock)
            {
                if (!IsRunning)
                {
                    return;
                }

                LogTo.InfoFormat("Source Time Stamp: {0}", SourceCycleTimeStamp);

                _task.CurrentCycle++;
                LogTo.InfoFormat("Current Cycle: {0}", _task.CurrentCycle);

                foreach (IAudioQualityChannel channel in Channels)
                {
                    // Stop current item
                    if (channel.ActiveItem != null)
                    {
                        (channel.ActiveItem as AudioCycleBase).Stop(false);
                    }

                    // Start a new source item
                    channel.ActiveItem = new SourceAudioCycle(ScoringLock, false, channel, SourceCycleTimeStamp, _task.CurrentCycle, null, null, 10);
                    channel.ActiveItem.Start();
                }
            }
        }
    }
}
