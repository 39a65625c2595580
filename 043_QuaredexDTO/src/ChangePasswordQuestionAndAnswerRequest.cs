/*
 * Carries a user name and current password with the new password question and answer.
 */
namespace Quaredex.DTO
{
  public class ChangePasswordQuestionAndAnswerRequest
  {
    public string UserName { get; set; }

    public string Password { get; set; }

    public string NewPasswordQuestion { get; set; }

    public string NewPasswordAnswer { get; set; }
  }
}
