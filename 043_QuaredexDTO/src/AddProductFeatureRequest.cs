/*
 * Carries one product id and an array of feature entries for it.
 */
namespace Quaredex.DTO
{
  public class AddProductFeatureRequest
  {
    public int ProductId { get; set; }

    public AddProductFeatureInfo[] Features { get; set; }
  }
}
