/*
 * Holds a new data label's Name, Values and Type, all Required, and carries no Id.
 */
using System.ComponentModel.DataAnnotations;

namespace Quaredex.DTO.Project
{
    public class ProjectDataLabelAddRequest
    {
        [Required]
        public string Name { get; set; }
        [Required]
        public string[] Values { get; set; }
        [Required]
        public string Type { get; set; }
    }
}
