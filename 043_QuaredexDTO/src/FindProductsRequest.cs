/*
 * Holds only the name text to search products by.
 */
namespace Quaredex.DTO
{
  public class FindProductsRequest
  {
    public string SearchName { get; set; }
  }
}
