/*
 * Wraps a ProductRole array and nothing else.
 */
namespace Quaredex.DTO
{
  public class GetProductRolesResponse
  {
    public ProductRole[] Roles { get; set; }
  }
}
