/*
 * A completed scenario within a project test, with the completion time held three ways: as a
 * DateTime, as an int count of seconds and as a string. Nothing here derives one of these from
 * another or keeps them in step.
 */
using System;

namespace Quaredex.DTO.Company
{
    public class ReadyResult
    {
        public int ProjectId { get; set; }

        public string ProjectName { get; set; }

        public int TestId { get; set; }

        public string TestName { get; set; }

        public int ScenarioId { get; set; }

        public string Labels { get; set; }

        public DateTime CompletedDate { get; set; }

        public int CompletedDateInSeconds { get; set; }

        public string CompletedDateString { get; set; }
    }
}
