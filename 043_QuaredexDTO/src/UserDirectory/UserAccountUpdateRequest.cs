namespace Quaredex.DTO.UserDirectory
{
  /// <summary>
  /// Country and UsageLocation are read-only and always "US".
  /// </summary>
  public class UserAccountUpdateRequest
  {
    public string RealName { get; set; }
    public string Email { get; set; }

    public int[] Roles { get; set; }

    /// <summary>
    /// Constant, so any country sent by a client is ignored.
    /// </summary>
    public string Country { get { return "US"; } }
    // required field for a new user, 
    // default to US if no country is given as it will failed when we try to assign a
    // license later on if it's not set yet
    public string UsageLocation { get { return "US"; } }
  }
}
