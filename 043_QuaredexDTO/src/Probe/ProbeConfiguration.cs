/*
 * Base probe configuration: an id, a display name, comments, a product and the per-device test
 * configurations. The KnownType attributes list each concrete IUnitConfiguration that
 * DataContractSerializer may find in DeviceConfigurations. The XmlInclude attributes let
 * XmlSerializer write and read the Nomad and Datum subclasses through this base type.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Quaredex.DTO.Probe {
    [KnownType(typeof(CallingTest))]
    [KnownType(typeof(RemoteCallingTestVQ))]
    [KnownType(typeof(RemoteReceivingTestVQ))]
    [KnownType(typeof(RemoteCallingTestCP))]
    [KnownType(typeof(RemoteReceivingTestCP))]
    [KnownType(typeof(PttTest))]
    [KnownType(typeof(VoiceDelayCallingTest))]
    [KnownType(typeof(VoiceDelayReceivingTest))]
    [KnownType(typeof(DatumTest))]
    [KnownType(typeof(NomadProbeConfiguration))]
    [XmlInclude(typeof(NomadProbeConfiguration))]
    [XmlInclude(typeof(DatumProbeConfiguration))]
    public class ProbeConfiguration
    {
        public Guid Id { get; set; }

        public string DisplayName { get; set; }

        public string Comments { get; set; }

        public string Product { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public IUnitConfiguration[] DeviceConfigurations { get; set; }
    }

    /// <summary>
    /// Adds no members; only its type tells it apart from the base.
    /// </summary>
    public class DatumProbeConfiguration : ProbeConfiguration
    {
    }
}
