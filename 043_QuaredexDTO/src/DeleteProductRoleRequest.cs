/*
 * Role id to delete, optional product id, and a flag allowing deletion of populated roles.
 */
namespace Quaredex.DTO
{
  public class DeleteProductRoleRequest
  {
    public int? ProductId { get; set; }
    public int RoleId { get; set; }

    public bool AllowDeletePopulatedRoles { get; set; }
  }
}
