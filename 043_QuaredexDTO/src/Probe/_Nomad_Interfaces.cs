/*
 * Declares contracts for Nomad network access, which exposes only a read-only direction, and for a
 * unit configuration identified by a Guid.
 */
using System;

namespace Quaredex.DTO.Probe
{
    public interface NomadNetworkAccess
    {
        NetworkAccessDirection Direction { get; }
    }

    public interface IUnitConfiguration
    {
        Guid Id { get; set; }
        string Product { get; set; }
        string Name { get; set; }
        ProbeConfigurationRestrictions Restrictions { get; set; }
    }
}
