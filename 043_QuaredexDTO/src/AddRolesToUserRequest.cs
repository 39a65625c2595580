using System;

namespace Quaredex.DTO
{
  /// <summary>
  /// User and product each accept several identifiers; roles may be given as Ids or names.
  /// </summary>
  public class AddRolesToUserRequest
  {
    private bool _DeleteAll;

    public int? UserId { get; set; }

    public string UserName { get; set; }

    public Guid? UserProviderKey { get; set; }

    public int? ProductId { get; set; }

    public string ProductName { get; set; }

    //This is the list of roles that will be added to the user's profile
    public int[] RoleIds { get; set; }

    //This is the list of roles that will be added to the user's profile
    public string[] RoleNames { get; set; }

    /// <summary>
    /// DeleteAll defaults to false when not supplied.
    /// </summary>
    public bool DeleteAll { get { return _DeleteAll; } set { _DeleteAll = value; } }
  }
}
