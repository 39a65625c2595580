/*
 * Wraps the ProductFeature array listed for one product.
 */
namespace Quaredex.DTO
{
  public class GetProductFeaturesForProductResponse
  {
    public ProductFeature[] Features { get; set; }
  }
}
