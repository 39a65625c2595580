/*
 * Name and category for a new item under a parent template path.
 */
namespace Quaredex.DTO.TestTemplate
{
  public class AddTemplateNavItemRequest
  {
    public string ParentTemplatePath { get; set; }

    public string Name { get; set; }

    public string Category { get; set; }
  }
}
