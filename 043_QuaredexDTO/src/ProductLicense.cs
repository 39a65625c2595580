/*
 * License id with its organization id and name, plus created and last-modified timestamps.
 */
using System;

namespace Quaredex.DTO
{
  public class ProductLicense
  {
    public int Id { get; set; }

    public int OrgId { get; set; }

    public string OrgName { get; set; }

    public DateTime DateCreated { get; set; }

    public DateTime LastModified { get; set; }
  }
}
