namespace Welsaro.Components.TaskFramework
{
    /// <summary>
    /// Marks the view model a task channel hands out for its runtime view.
    /// </summary>
    public interface ITaskChannelViewModel
    {
    }
}
