/*
 * Role id and name with the name of its product.
 */
namespace Quaredex.DTO.UserDirectory
{
  public class UserAccountRole
  {
    public int Id { get; set; }

    public string Name { get; set; }

    public string Product { get; set; }
  }
}
