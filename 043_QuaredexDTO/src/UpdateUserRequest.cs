/*
 * User fields to change, located by name or provider id; the nullable dates and approval flag may
 * stay unset.
 */
using System;

namespace Quaredex.DTO
{
  public class UpdateUserRequest
  {
    public string Comment { get; set; }

    public string Email { get; set; }

    public DateTime? LastActivityDate { get; set; }

    public DateTime? LastLoginDate { get; set; }

    public bool? IsApproved { get; set; }

    public string RealName { get; set; }

    public string UserName { get; set; }

    public Guid? UserProviderId { get; set; }
  }
}
