/*
 * Pairs a UserAccount with a free-form status string.
 */
namespace Quaredex.DTO
{
  public class CreateUserResponse
  {
    public UserAccount User { get; set; }

    public string Status { get; set; }
  }
}
