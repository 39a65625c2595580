/*
 * Organization name search with a whole-name match flag and a parent filter by id or name.
 */
namespace Quaredex.DTO
{
  public class FindOrganizationsRequest
  {
    public string SearchName { get; set; }

    public bool MatchWholeName { get; set; }

    public int ParentOrganizationId { get; set; }

    public string ParentOrganizationName { get; set; }
  }
}
