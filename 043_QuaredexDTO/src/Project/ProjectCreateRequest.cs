/*
 * Carries the input for creating a project: a Required Name and TestingType, plus an optional
 * ProjectTemplateId, DueDate and IncludedTestTemplates array.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Quaredex.DTO.Project
{
    public class ProjectCreateRequest
    {
        public int? ProjectTemplateId { get; set; }
        [Required]
        public string Name { get; set; }
        [Required]
        public string TestingType { get; set; }
        public DateTime? DueDate { get; set; }
        public int[] IncludedTestTemplates { get; set; }
    }
}
