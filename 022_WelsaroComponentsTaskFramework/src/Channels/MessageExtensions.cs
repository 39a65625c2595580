using Welsaro.Components.Messages;

namespace Welsaro.Components.TaskFramework.Channels
{
    public static class MessageExtensions
    {
        /// <summary>
        /// Determine if this message is a "placeholder" vs an actual result
        /// </summary>
        public static bool IsPlaceholder(this IMessage message)
        {
            // Any message that is not a MOS result is never a placeholder.
            if (!(message is MOSResultBaseMessage mosMessage))
            {
                return false;
            }

            // A placeholder has a score of exactly 0 and classification NA; a nonzero score or any
            // classification makes it a real result.
            var containsResults =
                mosMessage.Score != 0f ||
                mosMessage.Classification != AudioClassification.NA;

            return !containsResults;
        }
    }
}
