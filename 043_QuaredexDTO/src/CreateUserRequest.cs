namespace Quaredex.DTO
{
  /// <summary>
  /// Account data and credentials for a new user.
  /// </summary>
  public class CreateUserRequest
  {
    public string UserName { get; set; }

    public string Password { get; set; }

    public string Email { get; set; }

    public string RealName { get; set; }

    public string PasswordQuestion { get; set; }

    public string PasswordAnswer { get; set; }

    public bool IsApproved { get; set; }

    public string Organization { get; set; }
  }
}
