/*
 * License search filters: product and organization, each by nullable id or by name.
 */
namespace Quaredex.DTO
{
  public class FindLicensesRequest
  {
    public int? ProductId { get; set; }

    public string ProductName { get; set; }

    public int? OrganizationId { get; set; }

    public string Organization { get; set; }
  }
}
