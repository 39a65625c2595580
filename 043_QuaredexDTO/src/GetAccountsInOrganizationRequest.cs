/*
 * Identifies the organization whose accounts are wanted, by name and id.
 */
namespace Quaredex.DTO
{
  public class GetAccountsInOrganizationRequest
  {
    public string Name { get; set; }

    public int Id { get; set; }
  }
}
