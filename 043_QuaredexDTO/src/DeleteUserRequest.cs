/*
 * User name to delete plus a flag to also delete all related data.
 */
namespace Quaredex.DTO
{
  public class DeleteUserRequest
  {
    public string UserName { get; set; }

    public bool DeleteAllRelatedData { get; set; }
  }
}
