/*
 * TestSummaryResponse array with a separate total result count.
 */
namespace Quaredex.DTO.Test
{
  public class TestFindResponse
  {
    public TestSummaryResponse[] Data { get; set; }

    public int TotalResults { get; set; }
  }
}
