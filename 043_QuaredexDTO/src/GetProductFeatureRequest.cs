/*
 * Holds only the id of the single product feature requested.
 */
namespace Quaredex.DTO
{
  public class GetProductFeatureRequest
  {
    public int FeatureId { get; set; }
  }
}
