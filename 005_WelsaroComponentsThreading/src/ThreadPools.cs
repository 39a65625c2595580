using System;
using System.Threading;

namespace Welsaro
{
    /// <summary>
    /// Queues work on the thread pool for the components that run their jobs in the background.
    /// </summary>
    public static class ThreadPools
    {
        public static bool QueueUserWorkItem(Action<object> work)
        {
            return QueueUserWorkItem(work, null);
        }

        public static bool QueueUserWorkItem(Action<object> work, object state)
        {
            return ThreadPool.QueueUserWorkItem(new WaitCallback(work), state);
        }
    }
}
