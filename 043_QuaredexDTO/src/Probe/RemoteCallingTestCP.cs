/*
 * Nomad call-performance test settings with the same members as CallingTest, except that ShortName
 * is a plain settable property and is not derived from Name. The KnownType attributes let
 * DataContractSerializer put a NomadDial or a NomadAnswer into NetworkAccess. Product always reads
 * "Nomad" and discards any set value. The two-argument constructor fills only Id and Name.
 */
using System;
using System.Runtime.Serialization;

namespace Quaredex.DTO.Probe {
    [KnownType(typeof(NomadDial))]
    [KnownType(typeof(NomadAnswer))]
    public class RemoteCallingTestCP : IUnitConfiguration
    {
        public Guid Id { get; set; }

        public String Product
        {
            get { return "Nomad"; }
            set { /* Prevent overide */ }
        }

        public String Name { get; set; }

        public String ShortName { get; set; }

        public ProbeConfigurationRestrictions Restrictions { get; set; }
        

        public NomadNetworkAccess NetworkAccess { get; set; }

        public DeviceConnection DeviceConnection { get; set; }

        public CallPerformanceSettings CallPerformanceSettings { get; set; }

        public AudioScoring AudioSettings { get; set; }

        public EmailCampaign EmailCampaign { get; set; }

        public RemoteCallingTestCP() { }

        public RemoteCallingTestCP(Guid id, String name)
        {
            Id = id;
            Name = name;
        }
    }

}
