/*
 * Plain data record of a serial number's licensed and used counts plus creation time; nothing
 * enforces their relationship.
 */
using System;

namespace Miroria.Voice.CpVqLicensing.Model
{
    public class PolqaLicenses
    {
        public int Id { get; set; }

        public string NomadSerialNumber { get; set; }

        public int LicensedCount { get; set; }

        public int UsedCount { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
