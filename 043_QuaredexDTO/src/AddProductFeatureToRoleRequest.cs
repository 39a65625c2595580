/*
 * Names one role id and the feature ids to add to it.
 */
namespace Quaredex.DTO
{
  public class AddProductFeatureToRoleRequest
  {
    public int RoleId { get; set; }

    public int[] FeaturesToAdd { get; set; }
  }
}
