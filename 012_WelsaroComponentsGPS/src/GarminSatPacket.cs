/*
 * Decodes a satellite packet into five parallel 12-entry arrays, one entry per receiver channel,
 * read channel by channel with BinaryReader.
 */
using System.IO;
using Welsaro.Components.GarminGPS;

namespace Welsaro.Components.GPS
{
    internal class GarminSatPacket
    {
        private const int MAXCHANNELS = 12;

        public ushort[] azmth;
        public byte[] elev;
        public ushort[] snr;

        public byte[] status;
        // each is 12 times
        public byte[] svid;

        public GarminSatPacket(GarminGPS18.Packet_t gpsData)
        {
            using (MemoryStream stream = new MemoryStream(gpsData.mData, 0, (int) gpsData.mDataSize))
            {
                using (var reader = new BinaryReader(stream))
                {
                    svid = new byte[MAXCHANNELS];
                    snr = new ushort[MAXCHANNELS];
                    elev = new byte[MAXCHANNELS];
                    azmth = new ushort[MAXCHANNELS];
                    status = new byte[MAXCHANNELS];
                    // Each channel record is 7 bytes (id 1, SNR 2, elevation 1, azimuth 2, status
                    // 1), so 84 bytes are read; a shorter mDataSize throws EndOfStreamException.
                    for (int i = 0; i < MAXCHANNELS; i++)
                    {
                        svid[i] = reader.ReadByte();
                        snr[i] = reader.ReadUInt16();
                        elev[i] = reader.ReadByte();
                        azmth[i] = reader.ReadUInt16();
                        status[i] = reader.ReadByte();
                    }
                }
            }
        }
    }
}
