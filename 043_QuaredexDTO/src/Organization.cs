/*
 * Organization id and name, with its parent given by nullable id and name.
 */
namespace Quaredex.DTO
{
  public class Organization
  {
    public int Id { get; set; }

    public string Name { get; set; }

    public int? ParentOrganizationId { get; set; }

    public string ParentOrganizationName { get; set; }
  }
}
