/*
 * Identifies a license by id, with product and organization each given by nullable id or name.
 */
namespace Quaredex.DTO
{
  public class DeleteLicenseRequest
  {
    public int Id { get; set; }

    public int? ProductId { get; set; }

    public string ProductName { get; set; }

    public int? OrganizationId { get; set; }

    public string Organization { get; set; }
  }
}
