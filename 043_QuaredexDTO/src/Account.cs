namespace Quaredex.DTO
{
  /// <summary>
  /// Short form of a user account, as listed for an organization, role or feature.
  /// </summary>
  public class Account
  {
    public int Id { get; set; }

    public string UserName { get; set; }

    public string Email { get; set; }

    public string RealName { get; set; }
  }
}
