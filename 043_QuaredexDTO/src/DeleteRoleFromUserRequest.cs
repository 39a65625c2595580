/*
 * User by id, name or provider key, product by id or name, and roles to remove by id or name; each
 * is optional.
 */
using System;

namespace Quaredex.DTO
{
  public class DeleteRoleFromUserRequest
  {
    public int? UserId { get; set; }

    public string UserName { get; set; }

    public Guid? UserProviderKey { get; set; }

    public int? ProductId { get; set; }

    public string ProductName { get; set; }

    public int[] RoleIdsToDelete { get; set; }

    public string[] RoleNamesToDelete { get; set; }
  }
}
