/*
 * Receiving-side Nomad voice delay test settings with the same members as VoiceDelayCallingTest,
 * including VolumeSettings and a ShortName stored as given. NetworkAccess may be read as a
 * NomadVoiceDelayDial or a NomadVoiceDelayAnswer, which are the listed KnownTypes. Product always
 * returns "Nomad", and its setter discards any value. The two-argument constructor fills only Id
 * and Name.
 */
using System;
using System.Runtime.Serialization;

namespace Quaredex.DTO.Probe {
    [KnownType(typeof(NomadVoiceDelayDial))]
    [KnownType(typeof(NomadVoiceDelayAnswer))]
    public class VoiceDelayReceivingTest : IUnitConfiguration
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

        public VoiceDelayReceivingTest() { }

        public VoiceDelayReceivingTest(Guid id, String name)
        {
            Id = id;
            Name = name;
        }
    }
}
