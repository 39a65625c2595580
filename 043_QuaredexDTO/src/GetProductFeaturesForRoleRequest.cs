/*
 * Holds only the role id whose product features are requested.
 */
namespace Quaredex.DTO
{
  public class GetProductFeaturesForRoleRequest
  {
    public int RoleId { get; set; }
  }
}
