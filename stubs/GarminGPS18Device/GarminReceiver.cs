// Stand-in for the Garmin GPS 18 USB receiver (a device that can't be had here): a file of Garmin USB
// packets, which 012's GarminGPS18 driver interface reads as the receiver when
// NativeDefinitions.StandInDevicePath points at it. The receiver is present while the file exists.
using System;
using System.IO;

namespace GarminGPS18Device
{
    public class GarminReceiver : IDisposable
    {
        private const byte APPLICATION_LAYER = 20;
        private readonly FileStream _file;

        public GarminReceiver(string path)
        {
            Path = path;
            _file = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
        }

        public string Path { get; private set; }

        /// <summary>
        /// Sends one application packet: the 12-byte Garmin USB header (type, id, data size) and the data.
        /// </summary>
        public void Send(ushort packetId, byte[] data)
        {
            var packet = new byte[12 + data.Length];
            packet[0] = APPLICATION_LAYER;
            BitConverter.GetBytes(packetId).CopyTo(packet, 4);
            BitConverter.GetBytes((uint) data.Length).CopyTo(packet, 8);
            data.CopyTo(packet, 12);
            _file.Write(packet, 0, packet.Length);
            _file.Flush();
        }

        public void Dispose()
        {
            _file.Dispose();
            File.Delete(Path);
        }
    }
}
