/*
 * Call performance settings: an async flag, then access timeout, duration, wait time and attempt
 * count, all as plain ints.
 */
namespace Quaredex.DTO.Probe
{
    public class CallPerformanceSettings
    {
        public bool IsAsync { get; set; }

        public int AccessTimeout { get; set; }

        public int Duration { get; set; }

        public int WaitTime { get; set; }

        public int NumAttempts { get; set; }
    }
}
