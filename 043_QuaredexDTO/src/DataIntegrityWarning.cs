/*
 * Describes a data integrity warning and a list of RemediationOption choices for it.
 */
using System.Collections.Generic;

namespace Quaredex.DTO
{
  public class DataIntegrityWarning
  {
    public string Warning { get; set; }

    public string Description { get; set; }

    public List<RemediationOption> Options { get; set; }
  }

  /// <summary>
  /// One named, described choice listed in DataIntegrityWarning.Options.
  /// </summary>
  public class RemediationOption
  {
    public string Name { get; set; }

    public string Description { get; set; }
  }
}
