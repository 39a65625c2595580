/*
 * Declares the contract that GPS providers expose and the types they share: fix quality and
 * thread-control enums, a provider interface that also carries change notification, time sync and
 * disposal, per-satellite data, and a consumer callback that receives each position update.
 */
using System;
using System.ComponentModel;
using Welsaro.Components.Time;

namespace Welsaro.Components.GPS
{
    public enum GPSFix
    {
        /// <summary>
        /// Implicit values run 0 to 7, so NoFix_0 through NoFix_6 equal the device fix codes that
        /// providers map from.
        /// </summary>
        NoFix_0, NoFix_1, TwoD, ThreeD, TwoDDiff, ThreeDDiff, NoFix_6, HighQuality
    }

    public enum GPSThreadControl
    {
        Stop, Run, Kill
    }

    public interface IGPSProvider : INotifyPropertyChanged, ITimeSyncProvider, IDisposable
    {
        /// <summary>
        /// Set-only; providers call the consumer when it is set and skip it when it is null.
        /// </summary>
        IGPSConsumer GPSConsumer { set; }
        string DeviceType { get; }

        double Latitude
        {
            get;
        }

        double Longitude
        {
            get;
        }

        GPSFix Fix
        {
            get;
        }

        double TOW
        {
            get;
        }

        uint WN_DAYS
        {
            get;
        }

        bool IsRunning
        {
            get;
        }

        bool HeartBeat
        {
            get;
        }

        int LeapSeconds
        {
            get;
        }

        int SatelliteCount
        {
            get;
        }

        IGPSSatellite[] Satellites
        {
            get;
        }

        void InitGPS();
        void RestartGPS();
        void StopGPS();

        bool IsDevicePresent();
        bool IsGPSValid();
        bool IsTimingAvailable();
    }

    public enum SatelliteStatus : uint
    {
        /// <summary>
        /// Flag values for the low three bits of IGPSSatellite.Status, e.g. 5 means ephemeris
        /// present and used in the solution.
        /// </summary>
        EphemerisData = 1, DiffCorrection=2, UsedInSolution = 4
    }

    public interface IGPSSatellite : INotifyPropertyChanged
    {
        uint SpaceVehicleID { get; set; }
        uint SNR { get; set; } // Signal to noise ratio
        uint ElevationDegrees { get; set; } // Elevation degrees of SV
        uint AzimuthDegrees { get; set; } // Azimuth degrees of SV
        uint Status { get; set; } // bits 0-2 of status word indicate existence of eph, diff and use in solution
    }
    public interface IGPSConsumer
    {
        /// <summary>
        /// fix is the raw numeric code from the device, not a GPSFix value.
        /// </summary>
        void PassGPSData(double lat, double lon, int fix, double gps_tow, uint wn_days, bool isRunning);
    }
}
