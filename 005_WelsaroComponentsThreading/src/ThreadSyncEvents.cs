/*
 * Pairs a run signal with an exit signal in one array, so a worker thread can wait on both through
 * WaitHandle.WaitAny and tell them apart by index.
 */
using System.Threading;

namespace Welsaro.Components.Threading
{
    public class ThreadSyncEvents
    {
        /// <summary>
        /// WaitAny returns the lowest signaled index, so run is reported before exit when both are
        /// set.
        /// </summary>
        public const int RUN_THREAD_EVENT_INDEX = 0;
        public const int EXIT_THREAD_EVENT_INDEX = 1;
        private readonly EventWaitHandle _runThreadEvent;
        private readonly EventWaitHandle _exitThreadEvent;
        private readonly WaitHandle[] _eventArray;

        public EventWaitHandle RunThreadEvent
        {
            get { return _runThreadEvent; }
        }

        public EventWaitHandle ExitThreadEvent
        {
            get { return _exitThreadEvent; }
        }

        public WaitHandle[] EventArray
        {
            get { return _eventArray; }
        }


        public ThreadSyncEvents()
        {
            // Auto-reset: each Set wakes one wait, then clears itself.
            _runThreadEvent = new AutoResetEvent(false);
            // Manual-reset: stays set, so every later wait sees exit.
            _exitThreadEvent = new ManualResetEvent(false);
            _eventArray = new WaitHandle[2];
            _eventArray[RUN_THREAD_EVENT_INDEX] = _runThreadEvent;
            _eventArray[EXIT_THREAD_EVENT_INDEX] = _exitThreadEvent;
        }
    }
}
