/*
 * License id with the new description to store.
 */
namespace Quaredex.DTO
{
  public class UpdateProductLicenseRequest
  {
    public int Id { get; set; }

    public string Description { get; set; }
  }
}
