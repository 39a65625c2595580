/*
 * Product id paired with its name.
 */
namespace Quaredex.DTO
{
  public class Product
  {
    public int Id { get; set; }

    public string Name { get; set; }
  }
}
