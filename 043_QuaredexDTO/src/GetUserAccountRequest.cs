/*
 * Looks up a user by id, name, provider key or email, with a flag to update online status.
 */
using System;

namespace Quaredex.DTO
{
  public class GetUserAccountRequest
  {
    /// <summary>
    /// Backs UpdateUserIsOnline; false unless set.
    /// </summary>
    private bool _updateUserIsOnline;

    public int? UserId { get; set; }

    public string UserName { get; set; }

    public Guid? ProviderUserKey { get; set; }

    public string Email { get; set; }

    public bool UpdateUserIsOnline { get { return _updateUserIsOnline; } set { _updateUserIsOnline = value; } }
  }
}
