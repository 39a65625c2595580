/*
 * Feature id to delete, with an optional nullable product id alongside.
 */
namespace Quaredex.DTO
{
  public class DeleteProductFeatureRequest
  {
    public int? ProductId { get; set; }

    public int FeatureId { get; set; }
  }
}
