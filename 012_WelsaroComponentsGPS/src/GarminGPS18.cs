using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Welsaro.Components.GarminGPS
{
    /// <summary>
    /// Driver interface of the Garmin GPS 18 USB receiver: starts a Garmin USB session with PVT data
    /// and reads the receiver's packets one at a time.
    /// </summary>
    public sealed class GarminGPS18
    {
        private static readonly Lazy<GarminGPS18> lazy = new Lazy<GarminGPS18>(() => new GarminGPS18());
        private static Guid GUID_DEVINTERFACE_GRMNUSB = new Guid("2C9C45C2-8E7D-4C08-A12D-816BBAE722C0");

        private const int HEADER_SIZE = 12;
        private const int MAX_DATA_SIZE = 512;
        private const int ASYNC_DATA_SIZE = 64;
        private const int MAX_BUFFER_SIZE = 4096;
        private const byte USB_PROTOCOL_LAYER = 0;
        private const byte APPLICATION_LAYER = 20;
        private const ushort PID_DATA_AVAILABLE = 2;
        private const ushort PID_START_SESSION = 5;
        private const ushort PID_SESSION_STARTED = 6;
        private const ushort PID_COMMAND_DATA = 10;
        private const ushort CMND_START_PVT_DATA = 49;

        private FileStream _device;
        private bool _isUsbDevice;

        /// <summary>
        /// A Garmin USB packet; its layout is the same as SharedGPSData's.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Packet_t
        {
            public byte mPacketType;
            public byte mReserved1;
            public UInt16 mReserved2;
            public UInt16 mPacketID;
            public UInt16 mReserved3;
            public UInt32 mDataSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_DATA_SIZE)]
            public byte[] mData;
        }

        private GarminGPS18()
        {
        }

        public static GarminGPS18 Instance
        {
            get { return lazy.Value; }
        }

        /// <summary>
        /// Opens the receiver, starts the session and asks for PVT data; false when no receiver is
        /// present or it cannot be opened.
        /// </summary>
        public bool StartGPS()
        {
            string path = NativeDefinitions.GetDevicePath(GUID_DEVINTERFACE_GRMNUSB, null, null);
            if (path == null)
                return false;

            if (_device != null)
                _device.Dispose();
            _device = null;

            _isUsbDevice = path != NativeDefinitions.StandInDevicePath;
            if (!_isUsbDevice)
            {
                _device = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
                return true;
            }

            var handle = NativeDefinitions.CreateFile(path, NativeDefinitions.GENERIC_READ_WRITE, 0, IntPtr.Zero,
                                                      NativeDefinitions.OPEN_EXISTING, NativeDefinitions.FILE_ATTRIBUTE_NORMAL, IntPtr.Zero);
            if (handle.IsInvalid)
                return false;
            _device = new FileStream(handle, FileAccess.ReadWrite, 1);

            SendPacket(USB_PROTOCOL_LAYER, PID_START_SESSION, new byte[0]);
            Packet_t packet;
            do
            {
                packet = GetPacket();
            } while (packet.mPacketType != USB_PROTOCOL_LAYER || packet.mPacketID != PID_SESSION_STARTED);

            SendPacket(APPLICATION_LAYER, PID_COMMAND_DATA, BitConverter.GetBytes(CMND_START_PVT_DATA));
            return true;
        }

        /// <summary>
        /// The next packet from the receiver; a packet with id 0 when none has come.
        /// </summary>
        public Packet_t GetPacket()
        {
            if (_device == null)
                return ToPacket(new byte[0], 0);

            if (!_isUsbDevice)
                return ReadStandInPacket();

            // the interrupt pipe hands the packet on in pieces; a short piece ends it
            var received = new List<byte>();
            var piece = new byte[ASYNC_DATA_SIZE];
            int returned;
            do
            {
                if (!NativeDefinitions.DeviceIoControl(_device.SafeFileHandle, NativeDefinitions.IOCTL_ASYNC_IN, IntPtr.Zero, 0,
                                                       piece, ASYNC_DATA_SIZE, out returned, IntPtr.Zero))
                    break;
                for (int i = 0; i < returned; i++)
                    received.Add(piece[i]);
            } while (returned == ASYNC_DATA_SIZE);

            Packet_t packet = ToPacket(received.ToArray(), received.Count);

            // a "data available" signal: the packet itself is read from the bulk pipe
            if (packet.mPacketType == USB_PROTOCOL_LAYER && packet.mPacketID == PID_DATA_AVAILABLE)
            {
                var buffer = new byte[MAX_BUFFER_SIZE];
                packet = ToPacket(buffer, _device.Read(buffer, 0, buffer.Length));
            }

            return packet;
        }

        private Packet_t ReadStandInPacket()
        {
            long start = _device.Position;
            var buffer = new byte[HEADER_SIZE + MAX_DATA_SIZE];
            int length = _device.Read(buffer, 0, HEADER_SIZE);
            if (length == HEADER_SIZE)
                length += _device.Read(buffer, HEADER_SIZE, (int) Math.Min(BitConverter.ToUInt32(buffer, 8), MAX_DATA_SIZE));

            if (length < HEADER_SIZE || length < HEADER_SIZE + BitConverter.ToUInt32(buffer, 8))
            {
                // not yet written in whole: read again next time
                _device.Position = start;
                return ToPacket(buffer, 0);
            }
            return ToPacket(buffer, length);
        }

        private void SendPacket(byte packetType, ushort packetID, byte[] data)
        {
            var buffer = new byte[HEADER_SIZE + data.Length];
            buffer[0] = packetType;
            BitConverter.GetBytes(packetID).CopyTo(buffer, 4);
            BitConverter.GetBytes((uint) data.Length).CopyTo(buffer, 8);
            data.CopyTo(buffer, HEADER_SIZE);
            _device.Write(buffer, 0, buffer.Length);
            _device.Flush();
        }

        private static Packet_t ToPacket(byte[] buffer, int length)
        {
            var packet = new Packet_t { mData = new byte[MAX_DATA_SIZE] };
            if (length < HEADER_SIZE)
                return packet;

            packet.mPacketType = buffer[0];
            packet.mPacketID = BitConverter.ToUInt16(buffer, 4);
            packet.mDataSize = BitConverter.ToUInt32(buffer, 8);
            Array.Copy(buffer, HEADER_SIZE, packet.mData, 0, Math.Min(length - HEADER_SIZE, MAX_DATA_SIZE));
            return packet;
        }
    }
}
