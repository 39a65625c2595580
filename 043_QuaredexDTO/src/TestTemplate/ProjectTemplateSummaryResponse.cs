using System;
using System.Collections.Generic;

namespace Quaredex.DTO.TestTemplate
{
  /// <summary>
  /// Summary of a template, with its tree path and tests.
  /// </summary>
  public class ProjectTemplateSummaryResponse
  {
    public int Id { get; set; }

    public string Name { get; set; }

    public string UseCase { get; set; }

    /// <summary>
    /// The specific group in the project template tree this route is served from.
    /// </summary>
    public string TemplatePath { get; set; }

    /// <summary>
    /// Creation date of the template.
    /// </summary>
    public DateTime CreatedDate { get; set; }
    /// <summary>
    /// A list of tests that are part of the template.
    /// </summary>
    public IEnumerable<TestTemplateSummaryResponse> Tests { get; set; }
  }
}
