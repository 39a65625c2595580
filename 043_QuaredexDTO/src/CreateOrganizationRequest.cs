/*
 * New organization name plus a parent id, which is non-nullable and so zero when omitted.
 */
namespace Quaredex.DTO
{
  public class CreateOrganizationRequest
  {
    public string Name { get; set; }

    public int ParentOrganizationId { get; set; }
  }
}
