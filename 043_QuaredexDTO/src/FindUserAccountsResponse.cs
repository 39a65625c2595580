/*
 * UserAccount array with a separate count of total users.
 */
namespace Quaredex.DTO
{
  public class FindUserAccountsResponse
  {
    public UserAccount[] Users { get; set; }

    public int TotalUsers { get; set; }
  }
}
