/*
 * Abstract base for a GPS device provider. It holds the latest position, fix, time of week,
 * week/day value, leap seconds and satellite table, and reports every change through
 * INotifyPropertyChanged. Derived classes implement device control (init, restart, stop, presence
 * and timing checks) and write values through the protected setters. Twelve satellite objects are
 * created up front, and any change inside one is raised again as a "Satellites" change on the
 * provider. For time sync, StartTimeSync arms a 5-second one-shot timer whose callback reports
 * failure unless RunTimeSync was cleared first; Dispose releases that timer.
 */
using Welsaro.Components.Time;
using System;

namespace Welsaro.Components.GPS
{
    public abstract class GPSProvider : IGPSProvider, System.ComponentModel.INotifyPropertyChanged, ITimeSyncProvider, IDisposable
    {
        private bool _heartBeat;
        private bool _isRunning;
        private double _lat;
        private int _leapSeconds;
        private double _long;
        /// <summary>
        /// The array always has 12 slots, filled in the constructor, and its reference never
        /// changes.
        /// </summary>
        private IGPSSatellite[] _satellites;
        private double _tow;
        private uint _wn_days;
        private GPSFix fix;
        private int satelliteCount;
        /// <summary>
        /// This timer is replaced on each StartTimeSync and disposed in Dispose.
        /// </summary>
        private System.Threading.Timer _timeoutTimer;

        public GPSProvider()
        {
            // RunTimeSync starts true, so a CancelTimeSync call before any StartTimeSync still
            // reports a timeout.
            RunTimeSync = true;
            _satellites = new IGPSSatellite[12];
            for (var i = 0; i < _satellites.Length; i++)
            {
                var s = new GPSSatellite();
                // Without this subscription, edits to a satellite would not reach binders of the
                // provider.
                s.PropertyChanged += OnSatellitePropertyChanged;
                _satellites[i] = s;
            }
        }

        public IGPSConsumer GPSConsumer { get; set; }

        /// <summary>
        /// These setters raise PropertyChanged on every assignment, even when the value is
        /// unchanged; only SatelliteCount skips equal values.
        /// </summary>
        public double Latitude
        {
            get { return _lat; }
            protected set
            {
                _lat = value;
                OnPropertyChanged("Latitude");
            }
        }

        public double Longitude
        {
            get { return _long; }
            protected set
            {
                _long = value;
                OnPropertyChanged("Longitude");
            }
        }

        public GPSFix Fix
        {
            get { return fix; }
            protected set
            {
                fix = value;
                OnPropertyChanged("Fix");
            }
        }

        public double TOW
        {
            get { return _tow; }
            protected set
            {
                _tow = value;
                OnPropertyChanged("TOW");
            }
        }

        public uint WN_DAYS
        {
            get { return _wn_days; }
            protected set
            {
                _wn_days = value;
                OnPropertyChanged("WN_DAYS");
            }
        }

        public bool IsRunning
        {
            get { return _isRunning; }
            protected set
            {
                _isRunning = value;
                OnPropertyChanged("IsRunning");
            }
        }

        public bool HeartBeat
        {
            get { return _heartBeat; }
            protected set
            {
                _heartBeat = value;
                OnPropertyChanged("HeartBeat");
            }
        }

        public IGPSSatellite[] Satellites
        {
            get { return _satellites; }
        }

        public int SatelliteCount
        {
            get { return satelliteCount; }
            protected set
            {
                // Assigning the current count again raises no event.
                if (satelliteCount == value)
                    return;

                satelliteCount = value;
                OnPropertyChanged("SatelliteCount");
            }
        }

        public int LeapSeconds
        {
            get { return _leapSeconds; }
            protected set
            {
                _leapSeconds = value;
                OnPropertyChanged("LeapSeconds");
            }
        }

        public abstract void InitGPS();

        public abstract void RestartGPS();

        public abstract void StopGPS();

        public abstract bool IsDevicePresent();

        public abstract string DeviceType { get; }

        public abstract bool IsTimingAvailable();
        protected void OnTimeSyncDone(bool success, string message)
        {
            // Copying the delegate first means an unsubscribe between the null check and the call
            // cannot leave a null handler.
            var temp = TimeSyncDone;
            if (temp != null) temp(this, new TimeSyncDoneEventArgs(success, message));
        }

        private void OnSatellitePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnPropertyChanged("Satellites");
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            var temp = PropertyChanged;
            if (temp != null) temp(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        #region ITimeSyncProvider Members

        public event EventHandler<TimeSyncDoneEventArgs> TimeSyncDone;
        public event EventHandler<TimeDeltaDoneEventArgs> TimeDeltaDone;

        protected bool RunTimeSync { get; set; }

        public void StartTimeSync()
        {
            // When timing is unavailable, failure is reported at once and no timer is armed.
            if (!IsTimingAvailable())
            {
                OnTimeSyncDone(false, "GPS not connected.");
                return;
            }
            RunTimeSync = true;
            // Disposing the previous timer leaves at most one timeout pending.
            if (_timeoutTimer != null) _timeoutTimer.Dispose();
            // A due time of 5000 ms with period 0 runs CancelTimeSync once on a thread-pool
            // thread, so TimeSyncDone may be raised off the caller's thread.
            _timeoutTimer = new System.Threading.Timer(CancelTimeSync, new object(), 5000, 0);
        }

        public void GetTimeDelta()
        {
            throw new NotImplementedException();
        }

        public void CancelTimeSync(Object stateinfo)
        {
            // RunTimeSync acts as the guard. A derived class that sets it false before the timer
            // fires suppresses this report, and repeated calls report only once until it is set
            // true again.
            if (RunTimeSync)
            {
                RunTimeSync = false;
                OnTimeSyncDone(false, "GPS Time Sync timed out.");
            }
        }

        #endregion ITimeSyncProvider Members

        public void Dispose()
        {
            // Only the timer is released; the satellite event subscriptions remain.
            if (_timeoutTimer != null) _timeoutTimer.Dispose();
        }

        public virtual bool IsGPSValid()
        {
            // For example, NoFix_6 gives false, and any fix value other than the three listed
            // gives true.
            return Fix != GPSFix.NoFix_0 &&
                   Fix != GPSFix.NoFix_1 &&
                   Fix != GPSFix.NoFix_6;
        }
    }
}
