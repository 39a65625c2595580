/*
 * Role id whose accounts are wanted, with a user name match string.
 */
namespace Quaredex.DTO
{
  public class GetAccountsInRoleRequest
  {
    public int RoleId { get; set; }

    public string UsernameMatch { get; set; }
  }
}
