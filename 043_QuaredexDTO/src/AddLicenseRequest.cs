/*
 * Pairs a product and an organization, each given by nullable id or by name, with a description.
 */
namespace Quaredex.DTO
{
  public class AddLicenseRequest
  {
    public int? ProductId { get; set; }

    public string ProductName { get; set; }

    public int? OrganizationId { get; set; }

    public string Organization { get; set; }

    public string Description { get; set; }
  }
}
