/*
 * User name and answer for a password reset, plus an admin flag.
 */
namespace Quaredex.DTO
{
  public class ResetPasswordRequest
  {
    public string UserName { get; set; }

    public string Answer { get; set; }

    public bool Admin { get; set; }
  }
}
