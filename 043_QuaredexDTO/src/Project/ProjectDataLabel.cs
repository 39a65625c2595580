/*
 * Describes one project data label by Id, with a Name, a Values array and a Type, all three
 * Required.
 */
using System.ComponentModel.DataAnnotations;

namespace Quaredex.DTO.Project
{
    public class ProjectDataLabel
    {
        public int Id { get; set; }
        [Required]
        public string Name { get; set; }
        [Required]
        public string[] Values { get; set; }
        [Required]
        public string Type { get; set; }
    }

}
