/*
 * Runs the two GPS providers end to end and records what they report through IGPSConsumer. The
 * NMEA test writes sentences into a socat pseudo-terminal that serves as the receiver's serial
 * port. The Garmin test queues a satellite packet and a PVT packet on a GarminReceiver and points
 * the shared GarminGPS.Instance at it. Because the providers report on their own timing, both
 * tests poll the recorded reports with WaitFor, and both stop the provider in finally.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using GarminGPS18Device;
using Welsaro.Components.GarminGPS;
using Welsaro.Components.GPS;
using Xunit;

namespace Welsaro.Tests.GPS
{
    public class GPSProviderTests : IGPSConsumer
    {
        /// <summary>
        /// Holds lat, lon, fix, gps_tow and isRunning from each report, and wn_days is dropped.
        /// Every access is locked because reports can arrive while the test thread polls.
        /// </summary>
        private readonly List<Tuple<double, double, int, double, bool>> _passed = new List<Tuple<double, double, int, double, bool>>();

        public void PassGPSData(double lat, double lon, int fix, double gps_tow, uint wn_days, bool isRunning)
        {
            lock (_passed)
                _passed.Add(Tuple.Create(lat, lon, fix, gps_tow, isRunning));
        }

        private bool Passed(Func<Tuple<double, double, int, double, bool>, bool> match, int timeoutMs = 5000)
        {
            return WaitFor(() => { lock (_passed) return _passed.Any(match); }, timeoutMs);
        }

        /// <summary>
        /// Checks the condition before each 50 ms sleep, so a condition that is already true
        /// returns at once, and it returns false only after more than timeoutMs has passed.
        /// </summary>
        private static bool WaitFor(Func<bool> condition, int timeoutMs = 5000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > timeoutMs)
                    return false;
                Thread.Sleep(50);
            }
            return true;
        }

        [Fact]
        public void NmeaOnASerialPortGivesPositionAndFixUntilTheFeedStops()
        {
            // socat makes a pseudo-terminal (the receiver's serial port) fed from its standard input
            string port = Path.Combine(Path.GetTempPath(), "gps" + Guid.NewGuid().ToString("N"));
            var socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + port + " -")
            {
                UseShellExecute = false,
                RedirectStandardInput = true
            });
            var gps = new SerialPortNMEAGPS(port) { GPSConsumer = this };
            try
            {
                // socat creates the link some time after it starts, so the test waits for the path
                // before the provider opens it.
                Assert.True(WaitFor(() => File.Exists(port)));
                gps.InitGPS();

                // The position sentence arrives in two reads.
                string rmc = NMEAParserTests.Sentence("GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W");
                // The first 20 characters of the RMC sentence go out with the GSA sentence and the
                // rest follow 500 ms later, so the provider has to join a sentence split across
                // reads.
                socat.StandardInput.Write(NMEAParserTests.Sentence("GPGSA,A,3,04,05,,09,12,,,24,,,,,2.5,1.3,2.1") + rmc.Substring(0, 20));
                socat.StandardInput.Flush();
                Thread.Sleep(500);
                socat.StandardInput.Write(rmc.Substring(20));
                socat.StandardInput.Flush();

                // 4807.038 means 48 degrees 7.038 minutes, so 48 + 7.038/60 = 48.1173, and the fix
                // of 3 comes from the GSA sentence.
                Assert.True(Passed(p => Math.Abs(p.Item1 - 48.1173) < 1e-4 && p.Item3 == 3 && p.Item5));
                Assert.Equal(11.516667, gps.Longitude, 5);
                Assert.Equal(GPSFix.ThreeD, gps.Fix);
                Assert.True(gps.IsRunning);
                Assert.True(gps.HeartBeat);
                Assert.True(gps.IsGPSValid());

                // nothing more comes: the 3 s data timeout clears the position
                Assert.True(WaitFor(() => !gps.IsRunning, 6000));
                Assert.Equal(GPSFix.NoFix_0, gps.Fix);
                Assert.Equal(0.0, gps.Latitude);
                Assert.False(gps.HeartBeat);
            }
            finally
            {
                // The provider is stopped before socat's input is closed, and socat is killed only
                // if it hasn't exited within 3 s.
                gps.StopGPS();
                socat.StandardInput.Close();
                if (!socat.WaitForExit(3000))
                    socat.Kill();
            }
        }

        [Fact]
        public void GarminPvtAndSatellitePacketsAreDecoded()
        {
            string path = Path.Combine(Path.GetTempPath(), "garmin" + Guid.NewGuid().ToString("N"));
            var gps = GarminGPS.Instance;
            using (var receiver = new GarminReceiver(path))
            {
                var sats = new MemoryStream();
                var w = new BinaryWriter(sats);
                // Twelve 7-byte records of SV id, SNR, elevation, azimuth and status, in the order
                // Fields reads them, where record i holds i+1, 3000+i, 10+i, 200+i and 5.
                for (int i = 0; i < 12; i++)
                {
                    w.Write((byte) (i + 1)); w.Write((ushort) (3000 + i)); w.Write((byte) (10 + i));
                    w.Write((ushort) (200 + i)); w.Write((byte) 5);
                }
                receiver.Send(114, sats.ToArray());

                var pvt = new MemoryStream();
                w = new BinaryWriter(pvt);
                w.Write(120f); w.Write(3f); w.Write(2f); w.Write(2.5f); // alt, epe, eph, epv
                w.Write((ushort) 3); w.Write(43218.0); // fix, gps_tow
                w.Write(30.0 * Math.PI / 180); w.Write(-97.5 * Math.PI / 180); // lat, lon in radians
                w.Write(0f); w.Write(0f); w.Write(0f); w.Write(95f); // velocities, msl_hght
                w.Write((short) 18); w.Write(9000u); // leap_sec, grmn_days
                receiver.Send(51, pvt.ToArray());

                // This static is set before IsDevicePresent and InitGPS and cleared in finally, so
                // the path doesn't stay on the shared instance for later uses.
                NativeDefinitions.StandInDevicePath = path;
                gps.GPSConsumer = this;
                try
                {
                    Assert.True(gps.IsDevicePresent());
                    gps.InitGPS();

                    Assert.True(Passed(p => p.Item3 == 3));
                    Assert.Equal(30.0, gps.Latitude, 6);
                    Assert.Equal(-97.5, gps.Longitude, 6);
                    Assert.Equal(GPSFix.ThreeD, gps.Fix);
                    // TOW is expected to be gps_tow minus leap_sec, so 43218 − 18 = 43200.
                    Assert.Equal(43200.0, gps.TOW);
                    Assert.Equal(18, gps.LeapSeconds);
                    Assert.True(gps.IsRunning);
                    Assert.Equal(new uint[] { 1, 3000, 10, 200, 5 }, Fields(gps.Satellites[0]));
                    Assert.Equal(new uint[] { 12, 3011, 21, 211, 5 }, Fields(gps.Satellites[11]));
                    // After the two queued packets, the consumer is expected to get a further
                    // report with fix 0 and latitude 0 while isRunning is still true.
                    Assert.True(Passed(p => p.Item3 == 0 && p.Item1 == 0 && p.Item5));
                }
                finally
                {
                    gps.StopGPS();
                    NativeDefinitions.StandInDevicePath = null;
                }
            }
        }

        /// <summary>
        /// Returns the satellite's fields in the same order they were written into the packet
        /// above.
        /// </summary>
        private static uint[] Fields(IGPSSatellite s)
        {
            return new[] { s.SpaceVehicleID, s.SNR, s.ElevationDegrees, s.AzimuthDegrees, s.Status };
        }
    }
}
