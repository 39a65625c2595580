/*
 * One template label as a type, a name and a single values string.
 */
namespace Quaredex.DTO.TestTemplate
{
  public class ProjectTemplateLabelResponse
  {
    public string Type { get; set; }

    public string Name { get; set; }

    public string Values { get; set; }
  }
}
