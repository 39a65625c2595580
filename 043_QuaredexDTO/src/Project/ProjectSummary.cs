/*
 * One project summary row. Its DisplayName attributes supply captions such as "Project Name", "Due
 * Date" and "Tests" where a caption differs from the property name. LastUpdatedString has no
 * caption and sits beside LastUpdated, and nothing here derives one from the other. The scale of
 * CompletionRate and RevisionRate, both doubles, is not set here.
 */
using System;

namespace Quaredex.DTO.Project
{
    public class ProjectSummary
    {
        public int Id { get; set; }

        [System.ComponentModel.DisplayName("Project Name")]
        public string Name { get; set; }

        [System.ComponentModel.DisplayName("Due Date")]
        public DateTime? DueDate { get; set; }

        [System.ComponentModel.DisplayName("Tests")]
        public int NumTests { get; set; }

        [System.ComponentModel.DisplayName("Testing Type")]
        public string TestingType { get; set; }

        [System.ComponentModel.DisplayName("Updated")]
        public DateTime LastUpdated { get; set; }

        public string LastUpdatedString { get; set; }

        [System.ComponentModel.DisplayName("CompletionRate")]
        public double CompletionRate { get; set; }

        [System.ComponentModel.DisplayName("RevisionRate")]
        public double RevisionRate { get; set; }

        [System.ComponentModel.DisplayName("Status")]
        public string Status { get; set; }

        [System.ComponentModel.DisplayName("Archived")]
        public bool Archived { get; set; }
    }
}
