/*
 * Carries one telemetry event's id, name, start time and duration; Required never fails on the
 * non-nullable doubles.
 */
using System.ComponentModel.DataAnnotations;

namespace Quaredex.DTO.Telemetry
{
    public class LogEventRequest
    {
        public int EventId { get; set; }

        public string EventName { get; set; }

        [Required]
        public double StartTime { get; set; }

        [Required]
        public double Duration { get; set; }
    }
}
