/*
 * New name and category for the item at a template path.
 */
namespace Quaredex.DTO.TestTemplate
{
  public class UpdateTemplateNavItemRequest
  {
    public string TemplatePath { get; set; }

    public string Name { get; set; }

    public string Category { get; set; }
  }
}
