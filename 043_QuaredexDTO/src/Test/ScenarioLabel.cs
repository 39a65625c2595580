/*
 * One label as a name and value pair of strings.
 */
namespace Quaredex.DTO.Test
{
  public class ScenarioLabel
  {
    public string Name { get; set; }

    public string Value { get; set; }
  }
}
