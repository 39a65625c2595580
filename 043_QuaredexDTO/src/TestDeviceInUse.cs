/*
 * Device code with the id and name of a project using it.
 */
namespace Quaredex.DTO
{
  public class TestDeviceInUse
  {
    public string DeviceCode { get; set; }
    public string ProjectID { get; set; }
    public string ProjectName { get; set; }
  }
}
