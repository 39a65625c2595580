/*
 * Organization array with a separate total result count.
 */
namespace Quaredex.DTO
{
  public class FindOrganizationsResponse
  {
    public Organization[] Organizations { get; set; }

    public int TotalResults { get; set; }
  }
}
