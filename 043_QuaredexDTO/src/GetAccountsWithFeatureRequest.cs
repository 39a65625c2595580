/*
 * Feature id whose accounts are wanted, with a user name match string.
 */
namespace Quaredex.DTO
{
  public class GetAccountsWithFeatureRequest
  {
    public int FeatureId { get; set; }

    public string UsernameMatch { get; set; }
  }
}
