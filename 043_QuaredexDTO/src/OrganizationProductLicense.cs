using System;

namespace Quaredex.DTO
{
  /// <summary>
  /// A product license with the product and the organization that holds it.
  /// </summary>
  public class OrganizationProductLicense
  {
    public int Id { get; set; }

    public int ProductId { get; set; }

    public string ProductName { get; set; }

    public int OrgId { get; set; }

    public string OrgName { get; set; }

    public string Description { get; set; }

    public DateTime DateCreated { get; set; }

    public DateTime LastModified { get; set; }
  }
}
