using System;

namespace Welsaro.Components.TaskFramework.Tasks
{
    /// <summary>
    /// Carries an execution, warning or error message of a task.
    /// </summary>
    public class TaskMessageEventArgs : EventArgs
    {
        public TaskMessageEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }
}
