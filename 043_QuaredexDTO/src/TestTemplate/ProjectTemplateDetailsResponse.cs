/*
 * Project template detail: id, name and use case, plus sequences of test templates, test devices
 * and labels.
 */
using System.Collections.Generic;

namespace Quaredex.DTO.TestTemplate
{
  public class ProjectTemplateDetailsResponse
  {
    public int Id { get; set; }

    public string Name { get; set; }

    public string UseCase { get; set; }

    public IEnumerable<TestTemplateDetailsResponse> Tests { get; set; }

    public IEnumerable<TestDeviceTemplateDetails> Devices { get; set; }

    public IEnumerable<ProjectTemplateLabelResponse> Labels { get; set; }
  }
}
