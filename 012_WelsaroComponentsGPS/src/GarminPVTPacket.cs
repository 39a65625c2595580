/*
 * Decodes a position, velocity and time packet into public fields, reading the payload with
 * BinaryReader in a fixed field order. Latitude and longitude arrive in radians and are converted
 * to degrees.
 */
using System.IO;
using Welsaro.Components.GarminGPS;

namespace Welsaro.Components.GPS
{
    internal class GarminPVTPacket
    {
        public float alt;
        public float alt_vel;
        public float epe;
        public float eph;
        public float epv;

        public ushort fix;
        public double gps_tow;
        public uint grmn_days;
        public double lat;
        public float lat_vel;

        public short leap_sec;
        public double lon;
        public float lon_vel;
        public float msl_hght;

        public GarminPVTPacket(GarminGPS18.Packet_t gpsData)
        {
            // Only the first mDataSize bytes of mData are read; the fields below take 64 bytes, so
            // a shorter payload throws EndOfStreamException.
            using (MemoryStream stream = new MemoryStream(gpsData.mData, 0, (int) gpsData.mDataSize))
            {
                using (var reader = new BinaryReader(stream))
                {
                    alt = reader.ReadSingle();
                    epe = reader.ReadSingle();
                    eph = reader.ReadSingle();
                    epv = reader.ReadSingle();
                    fix = reader.ReadUInt16();
                    gps_tow = reader.ReadDouble();
                    // Radians times 180/π, e.g. 0.785398 becomes about 45.0.
                    lat = reader.ReadDouble() * 180/3.14159265;
                    lon = reader.ReadDouble() * 180/3.14159265;
                    // Longitude velocity precedes latitude velocity in the payload, so swapping
                    // these reads would swap the values.
                    lon_vel = reader.ReadSingle();
                    lat_vel = reader.ReadSingle();
                    alt_vel = reader.ReadSingle();
                    msl_hght = reader.ReadSingle();
                    leap_sec = reader.ReadInt16();
                    grmn_days = reader.ReadUInt32();
                }
            }
        }
    }
}
