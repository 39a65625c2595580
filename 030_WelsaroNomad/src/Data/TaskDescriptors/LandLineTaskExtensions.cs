/*
 * Estimates how long one landline call and a whole multi-attempt task take, either from a task
 * descriptor or from separate time spans.
 */
using System;
using Welsaro.Nomad.Data.TaskDescriptors;
namespace Welsaro.Nomad.Data.TaskDescriptors
{
    public static class LandLineTaskExtensions
    {
        public static TimeSpan EstimatedCallTime(this LandLineTaskDescriptor task) 
        {
            // The access timeout counts only when CallInitMode, as an integer, equals 1.
            return TimeSpan.FromSeconds(task.DurationSeconds + ((int)task.CallInitMode == 1 ? task.AccessTimeoutSeconds : 0));
        }

        public static TimeSpan EstimatedTaskTime(this LandLineTaskDescriptor task)
        {
            // Waits fall only between attempts. For example, a 60s call, 3 attempts and a 30s wait
            // give 180 + 60 = 240s.
            return TimeSpan.FromSeconds(EstimatedCallTime(task).TotalSeconds * task.Attempts).Add(TimeSpan.FromSeconds(task.WaitDurationSeconds * (task.Attempts - 1)));
        }

        public static TimeSpan EstimatedCallTime(TimeSpan duration, TimeSpan? accessTimeout = null)
        {
            return duration + (accessTimeout ?? TimeSpan.Zero);
        }

        public static TimeSpan EstimatedTaskTime(TimeSpan duration, TimeSpan wait, int count, TimeSpan? accessTimeout = null)
        {
            // Counts one wait per call, then subtracts the trailing wait, so a count of 0 yields
            // minus the wait.
            return TimeSpan.FromSeconds((duration + (accessTimeout ?? TimeSpan.Zero) + wait).TotalSeconds * count - wait.TotalSeconds);
        }
    }
}
