/*
 * Returns one project's details: identity, test count, dates, status and two progress values held
 * as doubles. DueDate is the only date that may be null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Quaredex.DTO.Project
{
    public class ProjectDetailsResponse
    {
        /// <summary>
        /// Required cannot fail on a non-nullable value type such as this int, so an unset Id is
        /// simply 0.
        /// </summary>
        [Required]
        public int Id { get; set; }
        [Required]
        public string Name { get; set; }
        [Required]
        public int NumTests { get; set; }
        [Required]
        public string TestingType { get; set; }
        [Required]
        public DateTime LastUpdated { get; set; }
        [Required]
        public DateTime CreatedDate { get; set; }
        public DateTime? DueDate { get; set; }
        [Required]
        public string Status { get; set; }
        [Required]
        public double CompletionProgress { get; set; }
        public double ReviewProgress { get; set; }
        public int OrgId { get; set; }
    }
}
