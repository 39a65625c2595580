/*
 * Fields for adding a test: required name and template id, optional due date and test type.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Quaredex.DTO.Test
{
  public class TestAddRequest
  {
    [Required]
    public string Name { get; set; }

    public DateTime? DueDate { get; set; }

    [Required]
    public int TemplateId { get; set; }

    public string TestType { get; set; }
  }
}
