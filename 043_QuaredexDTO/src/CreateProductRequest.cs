/*
 * Holds only the name of the product to create.
 */
namespace Quaredex.DTO
{
  public class CreateProductRequest
  {
    public string Name { get; set; }
  }
}
