using System;

namespace Welsaro.Components.TaskFramework.Tasks
{
    /// <summary>
    /// Carries the time the task started.
    /// </summary>
    public class TaskStartedEventArgs : EventArgs
    {
        public TaskStartedEventArgs(DateTime timeStampUTC)
        {
            TimeStampUTC = timeStampUTC;
        }

        public DateTime TimeStampUTC { get; private set; }
    }
}
