namespace Quaredex.DTO.TestTemplate
{
  /// <summary>
  /// Response for template updates that specifies the success and specifies the new template path.
  /// </summary>
  public class ProjectTemplateUpdateResponse
  {
    /// <summary>
    /// The id of the template that was updated.
    /// </summary>
    public int Id { get; set; }
    /// <summary>
    /// The new path of the template.
    /// </summary>
    public string TemplatePath { get; set; }
    /// <summary>
    /// The new name of the template.
    /// </summary>
    public string TemplateName { get; set; }
  }
}
