// Stands in for 32feet.NET (InTheHand.Net.Bluetooth): the PC's one Bluetooth radio, its mode, and
// the hands-free service class id.
using System;

namespace InTheHand.Net.Bluetooth
{
    public enum RadioMode
    {
        PowerOff,
        Connectable,
        Discoverable
    }

    public static class BluetoothService
    {
        /// <summary>
        /// The Bluetooth SIG's Handsfree service class (0x111E).
        /// </summary>
        public static readonly Guid Handsfree = new Guid("0000111E-0000-1000-8000-00805F9B34FB");
    }

    public class BluetoothRadio
    {
        private static readonly BluetoothRadio _primary = new BluetoothRadio();

        private BluetoothRadio()
        {
            Mode = RadioMode.Connectable;
            LocalAddress = BluetoothAddress.Parse("0050F2000001");
            Name = Environment.MachineName;
        }

        public static bool IsSupported { get { return true; } }

        public static BluetoothRadio[] AllRadios { get { return new[] { _primary }; } }

        public static BluetoothRadio PrimaryRadio { get { return _primary; } }

        public RadioMode Mode { get; set; }

        public BluetoothAddress LocalAddress { get; private set; }

        public string Manufacturer { get { return "Stand-in"; } }

        public string Name { get; private set; }
    }
}
