/*
 * Datum test settings, used as an IUnitConfiguration: an id, a name, restrictions and a Datum base
 * test set id. Product always reads "Datum", and its setter ignores any value.
 */
using System;

namespace Quaredex.DTO.Probe {
    public class DatumTest : IUnitConfiguration
    {
        public Guid Id { get; set; }

        public String Product
        {
            get { return "Datum"; }
            set { /* Prevent overide */ }
        }

        public string Name { get; set; }


        public ProbeConfigurationRestrictions Restrictions { get; set; }
        
        public Guid DatumBaseTestSetId { get; set; }

    }
}
