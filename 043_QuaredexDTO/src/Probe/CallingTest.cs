/*
 * Settings for a Nomad calling test, used as an IUnitConfiguration. It bundles network access,
 * device connection, call performance, audio scoring and email campaign settings. The KnownType
 * attributes let DataContractSerializer read a NomadDial or a NomadAnswer where a
 * NomadNetworkAccess is declared. The two-argument constructor sets only Id and Name.
 */
using System;
using System.Runtime.Serialization;

namespace Quaredex.DTO.Probe {
    [KnownType(typeof(NomadDial))]
    [KnownType(typeof(NomadAnswer))]
    public class CallingTest : IUnitConfiguration
    {
        public Guid Id { get; set; }

        /// <summary>
        /// Always reads "Nomad". The setter discards its value, so neither assignment nor
        /// deserialisation can change it.
        /// </summary>
        public String Product
        {
            get { return "Nomad"; }
            set { /* Prevent overide */ }
        }

        public String Name { get; set; }

        /// <summary>
        /// Built from Name on each read. Name is lower-cased, then phrases are replaced by codes in
        /// the listed order. For example, "Mobile Originated Voice Quality" becomes "mobile
        /// originated voice quality", then "MO voice quality", then "MO VQ". A null Name throws.
        /// With no setter, the value is never read back in.
        /// </summary>
        public String ShortName { get
            {
                return Name.ToLower()
                    .Replace("mobile originated", "MO")
                    .Replace("mobile terminated", "MT")
                    .Replace("call performance", "CP")
                    .Replace("mobile-to-mobile", "M2M")
                    .Replace("mobile-to-base", "M2B")
                    .Replace("mobile-to-server", "MO")
                    .Replace("voice quality", "VQ");
            }
        }

        public ProbeConfigurationRestrictions Restrictions { get; set; }
        

        public NomadNetworkAccess NetworkAccess { get; set; }

      public DeviceConnection DeviceConnection { get; set; }

        public CallPerformanceSettings CallPerformanceSettings { get; set; }

        public AudioScoring AudioSettings { get; set; }

        public EmailCampaign EmailCampaign { get; set; }

        public CallingTest() { }

        public CallingTest(Guid id, String name)
        {
            Id = id;
            Name = name;
        }
    }

}
