/*
 * One test type as an id and name pair.
 */
namespace Quaredex.DTO.Test
{
  public class TestTypeList
  {
    public int Id { get; set; }

    public string Name { get; set; }
  }
}
