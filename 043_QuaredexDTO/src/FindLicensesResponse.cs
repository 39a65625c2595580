/*
 * OrganizationProductLicense array with a separate count of total licenses.
 */
namespace Quaredex.DTO
{
  public class FindLicensesResponse
  {
    public OrganizationProductLicense[] Licenses { get; set; }

    public int TotalLicenses { get; set; }
  }
}
