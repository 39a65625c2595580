/*
 * Wraps a ProductFeature array and nothing else.
 */
namespace Quaredex.DTO
{
  public class GetProductFeaturesResponse
  {
    public ProductFeature[] Features { get; set; }
  }
}
