/*
 * Holds only the id of the product requested.
 */
namespace Quaredex.DTO
{
  public class GetProductRequest
  {
    public int ProductId { get; set; }
  }
}
