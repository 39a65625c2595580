/*
 * Organization id with the name to give it.
 */
namespace Quaredex.DTO
{
  public class UpdateOrganizationRequest
  {
    public string Name { get; set; }

    public int Id { get; set; }
  }
}
