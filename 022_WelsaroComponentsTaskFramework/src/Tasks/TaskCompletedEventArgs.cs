using System;

namespace Welsaro.Components.TaskFramework.Tasks
{
    /// <summary>
    /// Carries the time the task completed.
    /// </summary>
    public class TaskCompletedEventArgs : EventArgs
    {
        public TaskCompletedEventArgs(DateTime timeStampUTC)
        {
            TimeStampUTC = timeStampUTC;
        }

        public DateTime TimeStampUTC { get; private set; }
    }
}
