using Welsaro.Components.TaskFramework.Tasks;

namespace Welsaro.Components.TaskFramework.TaskExtensions
{
    public static class TaskTypeExtensions
    {
        /// <summary>
        /// Audio quality tasks and the call performance and landline tasks with voice quality
        /// produce scores; the other tasks count cycles or calls.
        /// </summary>
        public static bool IsVoiceQuality(this TaskType taskType)
        {
            switch (taskType)
            {
                case TaskType.AQ_BASE:
                case TaskType.AQ_FULL_DUPLEX:
                case TaskType.AQ_MOBILE:
                case TaskType.AQ_PTT:
                case TaskType.AQ_RECORD_ONLY:
                case TaskType.AQ_SOURCE_ONLY:
                case TaskType.CPMOVQ:
                case TaskType.CPMTVQ:
                case TaskType.CPMO2MTVQ:
                case TaskType.CPMT2MOVQ:
                case TaskType.LLMTVQ:
                case TaskType.LLMOVQ:
                case TaskType.LLMO2MTVQ:
                case TaskType.LLMT2MOVQ:
                    return true;
                default:
                    return false;
            }
        }
    }
}
