/*
 * Short form of a test template listing only id, test type and test name, all Required.
 */
using System.ComponentModel.DataAnnotations;

namespace Quaredex.DTO.TestTemplate
{
    public class TestTemplateSummaryResponse
    {
        [Required]
        public int Id { get; set; }

        [Required]
        public string TestType { get; set; }

        [Required]
        public string TestName { get; set; }
    }
}
