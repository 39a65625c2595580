/*
 * Account array plus a separate total result count.
 */
namespace Quaredex.DTO
{
  public class FindAccountsResponse
  {
    public Account[] Accounts { get; set; }

    public int TotalResults { get; set; }
  }
}
