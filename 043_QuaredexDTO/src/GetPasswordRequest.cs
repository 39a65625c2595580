/*
 * User name and password-question answer for retrieving a password.
 */
namespace Quaredex.DTO
{
  public class GetPasswordRequest
  {
    public string UserName { get; set; }

    public string Answer { get; set; }
  }
}
