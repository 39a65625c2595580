/*
 * Carries one product id and an array of role entries for it.
 */
namespace Quaredex.DTO
{
  public class AddProductRoleRequest
  {
    public int ProductId { get; set; }

    public AddProductRoleInfo[] Roles { get; set; }
  }
}
