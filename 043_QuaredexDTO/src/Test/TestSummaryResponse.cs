using System;

namespace Quaredex.DTO.Test
{
  /// <summary>
  /// One test as listed in a search, without its probe configurations and scenarios.
  /// </summary>
  public class TestSummaryResponse
  {
    public int Id { get; set; }

    public string Name { get; set; }

    public string Type { get; set; }

    public DateTime? DueDate { get; set; }
  }
}
