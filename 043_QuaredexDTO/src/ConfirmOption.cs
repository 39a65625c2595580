/*
 * Holds a single option string and nothing else.
 */
namespace Quaredex.DTO
{
  public class ConfirmOption
  {
    public string Option { get; set; }
  }
}
