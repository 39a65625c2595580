using System.ComponentModel;

namespace Welsaro.Components.TaskFramework.Tasks
{
    /// <summary>
    /// Start takes the log file path; Stop's flag separates a stop requested from outside from the
    /// task ending by itself.
    /// </summary>
    public interface ITask: INotifyPropertyChanged
    {
        string TaskName { get; }


        /// <summary>
        /// Settable, unlike the read-only TaskName.
        /// </summary>
        string TaskID { get; set; }

        TaskDescriptor TaskDescriptor { get; set; }

        /// <summary>
        /// The current task profile has been started.
        /// </summary>
        event TaskStartedEventHandler TaskStarted;
  
        /// <summary>
        /// Task has emitted an execution message during the current step.
        /// </summary>
        event TaskMessageEventHandler TaskMessage;

        /// <summary>
        /// The current task profile has been completed.
        /// </summary>
        event TaskCompletedEventHandler TaskCompleted;

        /// <summary>
        /// Task has emitted a warning message during the current step.
        /// </summary>
        event TaskMessageEventHandler TaskWarningMessage;

        /// <summary>
        /// Task has emitted an error during the execution of the current step.
        /// </summary>
        event TaskMessageEventHandler TaskErrorMessage;
        
        /// <summary>
        /// Starts the current task profile.
        /// </summary>
        void Start(string logFilePath);

        /// <summary>
        /// Pauses the execution of the current task profile.
        /// </summary>
        void Pause();

        /// <summary>
        /// Stops the current task if it is currently executing.
        /// </summary>
        void Stop(bool stoppedExternally);
    }
}
