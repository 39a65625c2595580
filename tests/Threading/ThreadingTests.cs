/*
 * Checks that a work item queued through ThreadPools runs with its state and can wake a waiter
 * through ThreadSyncEvents, whose EventArray puts the run and exit events at fixed indices.
 */
using System.Threading;
using Welsaro;
using Welsaro.Components.Threading;
using Xunit;

namespace Welsaro.Tests.Threading
{
    public class ThreadingTests
    {
        [Fact]
        public void WorkQueuedOnThreadPoolsSignalsTheRunEvent()
        {
            var events = new ThreadSyncEvents();
            object seen = null;
            ThreadPools.QueueUserWorkItem(state => { seen = state; events.RunThreadEvent.Set(); }, "job");

            // The 5000 ms limit makes WaitAny return WaitTimeout instead of hanging if the item
            // never runs.
            Assert.Equal(ThreadSyncEvents.RUN_THREAD_EVENT_INDEX, WaitHandle.WaitAny(events.EventArray, 5000));
            Assert.Equal("job", seen);

            events.ExitThreadEvent.Set();
            Assert.Equal(ThreadSyncEvents.EXIT_THREAD_EVENT_INDEX, WaitHandle.WaitAny(events.EventArray, 5000));
        }
    }
}
