// Stands in for 32feet.NET (InTheHand.Net): a Bluetooth device address and a service end point on
// a device, as NativeBTModule builds them to connect.
using System;
using System.Globalization;

namespace InTheHand.Net
{
    public class BluetoothAddress
    {
        private readonly long _address;

        public BluetoothAddress(long address)
        {
            _address = address & 0xFFFFFFFFFFFFL;
        }

        /// <summary>
        /// Reads twelve hex digits, optionally separated by colons ("00:11:22:33:44:55").
        /// </summary>
        public static BluetoothAddress Parse(string bluetoothString)
        {
            long address;
            var digits = (bluetoothString ?? string.Empty).Replace(":", string.Empty);
            if (digits.Length != 12 || !long.TryParse(digits, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out address))
                throw new FormatException("bluetoothString is not a valid Bluetooth address.");
            return new BluetoothAddress(address);
        }

        public override bool Equals(object obj)
        {
            return obj is BluetoothAddress && ((BluetoothAddress)obj)._address == _address;
        }

        public override int GetHashCode()
        {
            return _address.GetHashCode();
        }

        public override string ToString()
        {
            return _address.ToString("X12");
        }
    }

    public class BluetoothEndPoint
    {
        public BluetoothEndPoint(BluetoothAddress address, Guid service)
        {
            Address = address;
            Service = service;
        }

        public BluetoothAddress Address { get; private set; }

        public Guid Service { get; private set; }
    }
}
