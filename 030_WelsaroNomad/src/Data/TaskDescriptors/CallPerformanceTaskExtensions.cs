/*
 * Estimates run times for call performance tasks, either from a descriptor or from raw durations.
 * One call takes its duration plus any access timeout, and a task is count calls with one wait
 * between each pair.
 */
using System;

using Welsaro.Components.TaskFramework.Tasks;

namespace Welsaro.Nomad.Data.TaskDescriptors
{
    public static class CallPerformanceTaskExtensions
    {
        public static TimeSpan EstimatedCallTime(this CallPerformanceTaskDescriptor task)
        {
            TimeSpan accessTimeout = new TimeSpan();
            if (task.CallInitMode == CallInitMode.PhoneToNomad) accessTimeout = TimeSpan.FromSeconds(task.AccessTimeoutSeconds);

            return TimeSpan.FromSeconds(task.DurationSeconds + accessTimeout.TotalSeconds);
        }

        public static TimeSpan EstimatedTaskTime(this CallPerformanceTaskDescriptor task)
        {
            TimeSpan callTime = task.EstimatedCallTime();

            // Example: 100 attempts of 60 s calls with 30 s waits give (60 + 30) × 100 − 30 = 8970
            // s.
            return TimeSpan.FromSeconds((callTime.TotalSeconds + task.WaitDurationSeconds) * task.Attempts - task.WaitDurationSeconds);
        }

        public static TimeSpan EstimatedCallTime(TimeSpan duration, TimeSpan? accessTimeout = null)
        {
            return duration + (accessTimeout ?? new TimeSpan());
        }

        public static TimeSpan EstimatedTaskTime(TimeSpan duration, TimeSpan wait, int count, TimeSpan? accessTimeout = null)
        {
            return TimeSpan.FromSeconds((duration + (accessTimeout ?? new TimeSpan()) + wait).TotalSeconds * count - wait.TotalSeconds);
        }
    }
}
