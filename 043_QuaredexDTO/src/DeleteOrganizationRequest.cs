/*
 * Identifies an organization by name and by id, the id zero when omitted.
 */
namespace Quaredex.DTO
{
  public class DeleteOrganizationRequest
  {
    public string Name { get; set; }

    public int Id { get; set; }
  }
}
