/*
 * User by nullable id, name or provider key, with an optional product given by id or name.
 */
using System;

namespace Quaredex.DTO
{
  public class GetProductRolesForUserRequest
  {
    public int? UserId { get; set; }

    public string UserName { get; set; }

    public Guid? UserProviderKey { get; set; }

    public int? ProductId { get; set; }

    public string ProductName { get; set; }
  }
}
