using System;

namespace Quaredex.DTO
{
  /// <summary>
  /// Membership details of one user, the fields UpdateUserRequest changes and the state the server keeps.
  /// </summary>
  public class UserAccount
  {
    public int Id { get; set; }

    public string UserName { get; set; }

    public string Email { get; set; }

    public string RealName { get; set; }

    public string Comment { get; set; }

    public string Organization { get; set; }

    public Guid? ProviderUserKey { get; set; }

    public string PasswordQuestion { get; set; }

    public bool IsApproved { get; set; }

    public bool IsLockedOut { get; set; }

    public bool IsOnline { get; set; }

    public DateTime CreationDate { get; set; }

    public DateTime? LastActivityDate { get; set; }

    public DateTime? LastLoginDate { get; set; }
  }
}
