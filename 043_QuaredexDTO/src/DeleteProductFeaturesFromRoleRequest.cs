/*
 * One role id and the array of feature ids to remove from it.
 */
namespace Quaredex.DTO
{
  public class DeleteProductFeaturesFromRoleRequest
  {
    public int RoleId { get; set; }

    public int[] FeaturesToRemove { get; set; }
  }
}
