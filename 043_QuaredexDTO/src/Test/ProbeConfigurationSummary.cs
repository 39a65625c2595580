/*
 * Probe configuration Guid id with its product and display name.
 */
using System;

namespace Quaredex.DTO.Test
{
  public class ProbeConfigurationSummary
  {
    public Guid Id { get; set; }

    public string Product { get; set; }

    public string DisplayName { get; set; }
  }
}
