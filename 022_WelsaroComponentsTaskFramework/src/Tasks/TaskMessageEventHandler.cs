namespace Welsaro.Components.TaskFramework.Tasks
{
    /// <summary>
    /// Message delegate for task related events.
    /// </summary>
    public delegate void TaskMessageEventHandler(object sender, TaskMessageEventArgs eventArgs);
}
