/*
 * User by nullable id or by name, with an optional product id filter.
 */
namespace Quaredex.DTO
{
  public class GetProductFeaturesForUserRequest
  {
    public int? UserId { get; set; }

    public string UserName { get; set; }

    public int? ProductId { get; set; }
  }
}
