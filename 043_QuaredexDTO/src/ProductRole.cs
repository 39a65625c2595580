namespace Quaredex.DTO
{
  /// <summary>
  /// One role of a product, as added by AddProductRoleRequest.
  /// </summary>
  public class ProductRole
  {
    public int Id { get; set; }

    public int ProductId { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }
  }
}
