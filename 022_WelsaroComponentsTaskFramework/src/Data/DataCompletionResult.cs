/*
 * Pairs a completion state with a message text; both are fixed by the constructor because the
 * setters are private.
 */
namespace Welsaro.Components.TaskFramework.Data
{
    public class DataCompletionResult
    {
        public DataCompletionResult(CompletionState state, string message)
        {
            State = state;
            Message = message;
        }

        public CompletionState State { get; private set; }
        public string Message { get; private set; }
    }
}
