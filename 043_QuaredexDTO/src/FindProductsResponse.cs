/*
 * Product array from a search, with a separate total count.
 */
namespace Quaredex.DTO
{
  public class FindProductsResponse
  {
    public Product[] Products { get; set; }

    public int TotalResults { get; set; }
  }
}
