/*
 * Test device id paired with a text description.
 */
namespace Quaredex.DTO.Test
{
  public class ScenarioDevice
  {
    public int TestDeviceId { get; set; }

    public string Description { get; set; }
  }
}
