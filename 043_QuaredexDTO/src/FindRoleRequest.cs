/*
 * Role search by name text, optionally narrowed by organization and product ids.
 */
namespace Quaredex.DTO
{
  public class FindRoleRequest
  {
    public int? OrganizationId { get; set; }
    public int? ProductId { get; set; }

    public string SearchName { get; set; }
  }
}
