/*
 * Identifies the parent organization, by name and id, whose children are requested.
 */
namespace Quaredex.DTO
{
  public class GetChildOrganizations
  {
    public string Name { get; set; }

    public int Id { get; set; }
  }
}
