/*
 * Outcome of a piece of work: complete, incomplete, or ended in error.
 */
namespace Welsaro.Components.TaskFramework.Data
{
    public enum CompletionState
    {
        Complete,
        Incomplete,
        Error
    }
}
