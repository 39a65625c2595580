/*
 * Holds only the id of the product role requested.
 */
namespace Quaredex.DTO
{
  public class GetProductRoleRequest
  {
    public int RoleId { get; set; }
  }
}
