/*
 * Holds only the product id whose features are requested.
 */
namespace Quaredex.DTO
{
  public class GetProductFeaturesForProductRequest
  {
    public int ProductId { get; set; }
  }
}
