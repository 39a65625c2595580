/*
 * Holds only the id of the product license requested.
 */
namespace Quaredex.DTO
{
  public class GetProductLicenseRequest
  {
    public int Id { get; set; }
  }
}
