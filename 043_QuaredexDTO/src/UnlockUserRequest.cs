/*
 * Holds only the user name of the account to unlock.
 */
namespace Quaredex.DTO
{
  public class UnlockUserRequest
  {
    public string UserName { get; set; }
  }
}
