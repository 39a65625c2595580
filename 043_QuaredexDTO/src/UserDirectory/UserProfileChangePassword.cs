/*
 * Old and new password for a user's own password change.
 */
namespace Quaredex.DTO.UserDirectory
{
  public class UserProfileChangePassword
  {
    public string OldPassword { get; set; }

    public string NewPassword { get; set; }
  }
}
