/*
 * Provides one lazily built GPS source that polls a USB device through the GarminGPS18 instance on
 * a background thread, one packet per 100 ms cycle. Each packet is dispatched by ID to satellite
 * or position parsing, which update the inherited provider state and pass data to the consumer
 * when one is set. InitGPS starts the device and the thread, StopGPS clears bRun and joins the
 * thread, and RestartGPS replaces a thread that has ended. A position packet with a usable fix
 * also sets the system clock while RunTimeSync is set, then clears that flag.
 */
using System;
using System.Threading;
using Welsaro.Components.GarminGPS;
using Welsaro.Components.Time;
using Miroria.Components.Shared;

namespace Welsaro.Components.GPS
{
    public sealed class GarminGPS : GPSProvider
    {
        /// <summary>
        /// Lazy in its default thread-safe mode runs the private constructor once, however many
        /// threads read Instance first.
        /// </summary>
        private static readonly Lazy<GarminGPS> lazy = new Lazy<GarminGPS>(() => new GarminGPS());
        public static Guid garmin_guid = new Guid("2C9C45C2-8E7D-4C08-A12D-816BBAE722C0");
        public static string garmin_vid = "VID_091E";
        public static string garmin_pid = "PID_0003";
        private readonly GarminGPS18 _garminGPS18;
        private readonly object lockObj = new object();
        /// <summary>
        /// Holds the StartGPS result; once true, InitGPS returns at once, while a false result lets
        /// the next InitGPS call try StartGPS again.
        /// </summary>
        private bool bInitGPS;
        /// <summary>
        /// Condition of the polling loop; volatile so the false written by StopGPS on the caller's
        /// thread is seen by the loop.
        /// </summary>
        private volatile bool bRun = true;
        private Thread threadGetData;

        private GarminGPS()
        {
            _garminGPS18 = GarminGPS18.Instance;
        }

        public static GarminGPS Instance
        {
            get { return lazy.Value; }
        }

        public override string DeviceType
        {
            get { return "Garmin GPS18 USB"; }
        }

        public override bool IsTimingAvailable()
        {
            return IsDevicePresent();
        }

        public override bool IsDevicePresent()
        {
            return NativeDefinitions.CheckForDeviceByGuid(garmin_guid, garmin_pid, garmin_vid);
        }

        public static bool IsDeviceConnected()
        {
            return NativeDefinitions.CheckForDeviceByGuid(garmin_guid, garmin_pid, garmin_vid);
        }

        public override void InitGPS()
        {
            if (bInitGPS)
                return;

            try
            {
                // The polling thread is started below even when StartGPS returns false.
                bInitGPS = _garminGPS18.StartGPS();

                // A Thread object cannot be restarted, so Start runs only on a new thread.
                if ((threadGetData != null) && threadGetData.IsAlive)
                    return;

                if ((threadGetData == null) || !threadGetData.IsAlive)
                    threadGetData = new Thread(GetGPSData);

                // Resetting bRun matters after StopGPS, which left it false; without it the new
                // thread would leave its loop on the first check.
                bRun = true;
                threadGetData.Start();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private void GetGPSData()
        {
            try
            {
                while (bRun)
                {
                    // this wait time determines how long each update cycle is
                    Thread.Sleep(100);

                    lock (lockObj)
                    {
                        // A missing device clears both flags, but the cycle still asks for a
                        // packet; the next parsed packet sets them true again.
                        if (!IsDeviceConnected())
                            HeartBeat = IsRunning = false;

                        GarminGPS18.Packet_t gpsData = _garminGPS18.GetPacket();

                        // Packet ID 114 goes to satellite parsing and 51 to position parsing; any
                        // other ID is dropped and the loop sleeps again.
                        if (gpsData.mPacketID == 114)
                        {
                            ParseSatPacket(gpsData);
                            continue;
                        }

                        if (gpsData.mPacketID == 51)
                        {
                            ParsePVTPacket(gpsData);
                            continue;
                        }
                    }
                }
            }
            catch (OutOfMemoryException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Starts a fresh thread only if one existed and has ended; before the first InitGPS, or
        /// while the thread is alive, this only sets bRun.
        /// </summary>
        public override void RestartGPS()
        {
            bRun = true;

            if ((threadGetData != null) && !threadGetData.IsAlive)
            {
                threadGetData = new Thread(GetGPSData);
                threadGetData.Start();
            }
        }

        public override void StopGPS()
        {
            // Clearing bRun lets the loop finish its current cycle, and Join blocks the caller
            // until it has.
            if ((threadGetData != null) && threadGetData.IsAlive)
            {
                bRun = false;
                threadGetData.Join();
            }

            HeartBeat = IsRunning = false;
        }

        private void ParseSatPacket(GarminGPS18.Packet_t gpsData)
        {
            var garminSatPacket = new GarminSatPacket(gpsData);

            // Channels are copied by index, so Satellites must have no more than the 12 entries a
            // GarminSatPacket holds, or the array reads throw IndexOutOfRangeException.
            for (int i = 0; i < Satellites.Length; i++)
            {
                Satellites[i].SpaceVehicleID = garminSatPacket.svid[i];
                Satellites[i].SNR = garminSatPacket.snr[i];
                Satellites[i].ElevationDegrees = garminSatPacket.elev[i];
                Satellites[i].AzimuthDegrees = garminSatPacket.azmth[i];
                Satellites[i].Status = garminSatPacket.status[i];
            }

            HeartBeat = IsRunning = true;

            // Satellite packets carry no position, so the consumer receives zeros with isRunning
            // true.
            if (GPSConsumer != null)
                GPSConsumer.PassGPSData(0.0, 0.0, 0, 0.0, 0, true);
        }

        private void ParsePVTPacket(GarminGPS18.Packet_t gpsData)
        {
            GarminPVTPacket pvtPacket = new GarminPVTPacket(gpsData);

            HeartBeat = IsRunning = true;
            // Codes 0 to 5 map to the matching members, e.g. 3 gives ThreeD; any other code
            // becomes NoFix_6.
            switch (pvtPacket.fix)
            {
                case 0:
                    Fix = GPSFix.NoFix_0;
                    break;
                case 1:
                    Fix = GPSFix.NoFix_1;
                    break;
                case 2:
                    Fix = GPSFix.TwoD;
                    break;
                case 3:
                    Fix = GPSFix.ThreeD;
                    break;
                case 4:
                    Fix = GPSFix.TwoDDiff;
                    break;
                case 5:
                    Fix = GPSFix.ThreeDDiff;
                    break;
                default:
                    Fix = GPSFix.NoFix_6;
                    break;
            }

            Latitude = pvtPacket.lat;
            Longitude = pvtPacket.lon;

            // Time of week is reduced by the leap-second count, e.g. gps_tow 345618.5 with
            // leap_sec 18 gives TOW 345600.5.
            TOW = pvtPacket.gps_tow - pvtPacket.leap_sec;
            // WN_DAYS is reported as 0; the device day count reaches only the consumer call at the
            // end.
            WN_DAYS = 0;
            uint _grmn_days = pvtPacket.grmn_days;
            LeapSeconds = pvtPacket.leap_sec;

            DateTime _dt = DateTime.UtcNow;
            DateTime _ref = new DateTime(_dt.Year, _dt.Month, _dt.Day);
            _ref = _ref.AddDays(WN_DAYS);
            _ref = _ref.AddSeconds(TOW);

            // set the nomad clock for the first time only
            if (RunTimeSync && Fix != GPSFix.NoFix_0 && Fix != GPSFix.NoFix_1 && Fix != GPSFix.NoFix_6)
            {
                bool _isOk = false;
                string _msg = "";

                try
                {
                    // Both start at midnight of the current UTC date; firstPass then gets TOW
                    // seconds added and is pulled back by whole days, leaving today's date plus
                    // TOW modulo one day.
                    DateTime firstPass = new DateTime(_dt.Year, _dt.Month, _dt.Day);
                    DateTime secondPass = new DateTime(_dt.Year, _dt.Month, _dt.Day);

                    firstPass = firstPass.AddDays(WN_DAYS);
                    firstPass = firstPass.AddSeconds(TOW);

                    TimeSpan daysDiff = new TimeSpan(secondPass.Ticks - firstPass.Ticks);
                    // TimeSpan.Days truncates toward zero: TOW 90000 gives midnight plus 25 h, a
                    // difference of -25 h and Days -1, so the result is 01:00; TOW 3601.5 gives
                    // Days 0 and stays at 01:00:01.5.
                    firstPass = firstPass.AddDays(daysDiff.Days);

                    // The value has Kind Unspecified, which ToLocalTime treats as UTC before
                    // converting to the local zone.
                    DateTime _gpsNow = firstPass.ToLocalTime();

                    DateTime _before = DateTime.Now;

                    SystemTime.SetSystemLocalTime(_gpsNow.Year, _gpsNow.Month, _gpsNow.Day, _gpsNow.Hour,
                                                  _gpsNow.Minute, _gpsNow.Second, _gpsNow.Millisecond);

                    // The shift in the message is the new local time minus the local clock read
                    // just before it was set.
                    TimeSpan _syncDiff = _gpsNow - _before;

                    _isOk = true;
                    _msg = @"GPS time sync complete. " +
                                                 SharedCompnentInfo.Instance.NomadDateTimeUtc.ToLongTimeString() +
                                                 @" UTC, shifted " + _syncDiff.TotalMilliseconds + @" ms";
                }
                catch (Exception)
                {
                    _isOk = false;
                    _msg = @"GPS time sync failed.";
                }
                finally
                {
                    // set it off so the time sync is not attempted more than once
                    RunTimeSync = false;
                    // Runs after every attempt, successful or not, with the outcome and its
                    // message.
                    OnTimeSyncDone(_isOk, _msg);
                }
            }

            HeartBeat = true;

            // The consumer receives the raw fix code and the device day count, not Fix and
            // WN_DAYS.
            if (GPSConsumer != null)
                GPSConsumer.PassGPSData(pvtPacket.lat, pvtPacket.lon, pvtPacket.fix, pvtPacket.gps_tow - pvtPacket.leap_sec,
                                        pvtPacket.grmn_days, true);
        }
    }
}
