namespace Quaredex.DTO.TestTemplate
{
  /// <summary>
  /// Creates a template from the project with this Id.
  /// </summary>
  public class CreateTemplateRequest
  {
    public int ProjectId { get; set; }

    public string Name { get; set; }

    /// <summary>
    /// If specified, path at which to import the new template.
    /// </summary>
    public string TemplatePath { get; set; }
  }
}
