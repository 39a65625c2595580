namespace Quaredex.DTO
{
  /// <summary>
  /// One feature of a product, as added by AddProductFeatureRequest.
  /// </summary>
  public class ProductFeature
  {
    public int Id { get; set; }

    public int ProductId { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }
  }
}
