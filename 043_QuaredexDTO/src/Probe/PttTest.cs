/*
 * Push-to-talk test settings, used as an IUnitConfiguration. Product always reads "Nomad" and Name
 * always reads "Push To Talk". Both setters ignore any assigned or deserialised value.
 */
using System;

namespace Quaredex.DTO.Probe {
    public class PttTest : IUnitConfiguration
    {
        public Guid Id { get; set; }

        public String Product
        {
            get { return "Nomad"; }
            set { /* Prevent overide */ }
        }

        public string Name
        {
            get { return "Push To Talk"; }
            set { }
        }
        public ProbeConfigurationRestrictions Restrictions { get; set; }
    }
}
