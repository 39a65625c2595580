/*
 * Nomad voice delay test settings. Like CallingTest they bundle network access, device connection,
 * call performance, audio scoring and email campaign settings, and they add VolumeSettings.
 * ShortName is stored as given. The KnownType attributes let DataContractSerializer read a
 * NomadVoiceDelayDial or a NomadVoiceDelayAnswer into NetworkAccess. Product always reads "Nomad".
 * The two-argument constructor sets only Id and Name.
 */
using System;
using System.Runtime.Serialization;

namespace Quaredex.DTO.Probe {
    [KnownType(typeof(NomadVoiceDelayDial))]
    [KnownType(typeof(NomadVoiceDelayAnswer))]
    public class VoiceDelayCallingTest : IUnitConfiguration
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

        public VolumeSettings VolumeSettings { get; set; }

        public DeviceConnection DeviceConnection { get; set; }

        public CallPerformanceSettings CallPerformanceSettings { get; set; }

        public AudioScoring AudioSettings { get; set; }

        public EmailCampaign EmailCampaign { get; set; }

        public VoiceDelayCallingTest() { }

        public VoiceDelayCallingTest(Guid id, String name)
        {
            Id = id;
            Name = name;
        }
    }
}
