/*
 * User name and user id, both held as strings.
 */
namespace Quaredex.DTO.UserDirectory
{
  public class ReportUserInfo
  {
    public string Username { get; set; }

    public string UserId { get; set; }
  }
}
