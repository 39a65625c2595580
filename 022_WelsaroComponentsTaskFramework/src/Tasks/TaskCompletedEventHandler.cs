/*
 * Signature of ITask.TaskCompleted handlers, given the sender and completion details.
 */
namespace Welsaro.Components.TaskFramework.Tasks
{
    public delegate void TaskCompletedEventHandler(object sender, TaskCompletedEventArgs eventArgs);
}
