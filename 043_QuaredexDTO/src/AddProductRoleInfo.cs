/*
 * Name and description for one role, the element type of AddProductRoleRequest.Roles.
 */
namespace Quaredex.DTO
{
  public class AddProductRoleInfo
  {
    public string Name { get; set; }

    public string Description { get; set; }
  }
}
