/*
 * Links a project template, by id and name, to a device model id.
 */
namespace Quaredex.DTO
{
  public class ProjectTemplateReferencingDeviceModel
  {
    public int ProjectTemplateId { get; set; }

    public string ProjectTemplateName { get; set; }

    public int DeviceModelId { get; set; }
  }
}
