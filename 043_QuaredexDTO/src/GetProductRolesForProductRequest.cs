namespace Quaredex.DTO
{
  /// <summary>
  /// Requests all roles defined for one product.
  /// </summary>
  public class GetProductRolesForProductRequest
  {
    public int ProductId { get; set; }
  }
}
