/*
 * User name and password to check as a pair.
 */
namespace Quaredex.DTO
{
  public class ValidateUserRequest
  {
    public string UserName { get; set; }
    public string Password { get; set; }
  }
}
