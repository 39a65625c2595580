/*
 * Plain data record of one activation: serial number, computer name, MAC address, channel count
 * and activation time, with no logic.
 */
using System;

namespace Miroria.Voice.CpVqLicensing.Model
{
    public class PolqaActivation
    {
        public int Id { get; set; }

        public string NomadSerialNumber { get; set; }

        public string ComputerName { get; set; }

        public string MacAddress { get; set; }

        public int Channels { get; set; }

        public DateTime DateActivated { get; set; }
    }
}
