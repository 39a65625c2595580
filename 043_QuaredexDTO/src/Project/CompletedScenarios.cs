/*
 * One completed scenario in a project. It holds a single label name and value, device labels as
 * one string, sample and reviewed counts, a QC review rate, and modified and created times.
 * ScenarioStatus holds its labels as maps instead.
 */
using System;

namespace Quaredex.DTO.Project
{
    public class CompletedScenarios
    {
        public int ProjectId { get; set; }

        public int ScenarioId { get; set; }

        public string LabelName { get; set; }

        public string LabelValue { get; set; }

        public string QuaredexDeviceLabels { get; set; }

        public int SampleCount { get; set; }

        public int ReviewedCount { get; set; }

        public int QCReviewRate { get; set; }

        public DateTime LastModifiedDate { get; set; }

        public DateTime CreatedDateTime { get; set; }

    }
}
