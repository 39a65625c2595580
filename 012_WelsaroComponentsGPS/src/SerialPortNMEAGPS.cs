/*
 * Reads NMEA text from a serial port and turns it into the provider's position, fix, heartbeat and
 * running state. The port event appends raw text to a shared buffer under a lock and signals a
 * background thread, which takes whole CRLF-terminated lines, restarts a 3 s data timeout and
 * parses each line. The timeout resets the state to no fix when no complete line arrives in time,
 * and a 500 ms timer allows at most one heartbeat pulse per period. InitGPS builds the thread,
 * port and timers; StopGPS tears them down.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using CommStudio.Connections;
using Welsaro.Components.Time;

namespace Welsaro.Components.GPS
{
    public class SerialPortNMEAGPS : GPSProvider
    {
        private readonly string _portName;
        /// <summary>
        /// Due time of the one-shot timeout that DataTimerCallback handles.
        /// </summary>
        private const int DATA_TIMEOUT_MS = 3000;
        /// <summary>
        /// Heartbeat period, also used as the Join timeout and polling interval while waiting for
        /// the processing thread to end.
        /// </summary>
        private const int HEARTBEAT_TIMER_DURATION_MS = 500;
        private readonly object _lockObj = new object();
        private SerialConnection _gpsSerialDataPort;
        private NMEAParser _nmeaParser;
        private Thread _dataProcThread;
        /// <summary>
        /// Auto-reset, so each Set wakes the processing thread for one pass; several Sets before it
        /// waits collapse into one wake, which still takes every complete line in the buffer.
        /// </summary>
        private readonly AutoResetEvent _threadRunEvent = new AutoResetEvent(false);
        private volatile bool _stopGPS;
        /// <summary>
        /// Set by the first non-GSV sentence; until then GSV lines report satellites seen without a
        /// fix. Cleared only by InitGPS.
        /// </summary>
        private bool _gotPVT;

        /// <summary>
        /// Shared by the port event and the processing thread, which both use it under _lockObj.
        /// </summary>
        private StringBuilder _buffer;
        private Timer _dataTimer;
        private Timer _heartbeatTimer;
        /// <summary>
        /// Re-armed by the heartbeat timer and cleared by OnHeartBeat, limiting pulses to one per
        /// period.
        /// </summary>
        private volatile bool _canPulseHeartbeat;

        public SerialPortNMEAGPS(string portname)
        {
            _stopGPS = false;
            _portName = portname;
            _buffer = new StringBuilder();

            _canPulseHeartbeat = true;
        }

        public override string DeviceType
        {
            get { return "Serial Port NMEA0163 GPS"; }
        }

        [STAThread]
        public override void InitGPS()
        {
            _gotPVT = false;
            _nmeaParser = new NMEAParser();

            // The thread is started before the port opens, so it is already waiting when the first
            // data event signals.
            CreateDataProcessThread();
            _stopGPS = false;

            // Clearing drops any partial sentence left from a previous run so it is not joined to
            // new data.
            _buffer.Remove(0, _buffer.Length);

            try
            {
                InitializeSerialPort();
            }
            catch (Exception e)
            {
                // A failure here is only logged; the timers below still start, so the data timeout
                // later reports no fix.
                IsRunning = false;
                Trace.Write(@"SerialPortNMEAGPS.InitGPS(): " + e.Message);
            }
            // Starts the 3 s timeout before any data has arrived.
            KickDataTimer();

            _heartbeatTimer = new Timer(HeartbeatTimerCallback, null, HEARTBEAT_TIMER_DURATION_MS,
                                        HEARTBEAT_TIMER_DURATION_MS);
        }

        // must set this when we close port and dispose port
        public void SetStopFlag()
        {
            _stopGPS = true;
        }

        /// <summary>
        /// Repeats the whole InitGPS, replacing thread, port and timers; any exception is
        /// discarded.
        /// </summary>
        public override void RestartGPS()
        {
            try
            {
                InitGPS();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Disposes the heartbeat timer first; the thread and port steps run only when a port
        /// object exists.
        /// </summary>
        public override void StopGPS()
        {
            if (_heartbeatTimer != null)
            {
                _heartbeatTimer.Dispose();
                _heartbeatTimer = null;
            }

            try
            {
                if (_gpsSerialDataPort != null)
                {
                    try
                    {
                        SetStopFlag();
                    }
                    catch (Exception)
                    {
                        return;
                    }

                    // force the data processing thread kill itself
                    try
                    {
                        if (_dataProcThread != null)
                        {
                            _dataProcThread.Abort();
                            // Join waits up to 500 ms, then the loop polls every 500 ms, so
                            // StopGPS returns only after the thread has ended.
                            _dataProcThread.Join(HEARTBEAT_TIMER_DURATION_MS);
                            while (_dataProcThread.IsAlive)
                            {
                                Thread.Sleep(HEARTBEAT_TIMER_DURATION_MS);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                CloseSerialPort();
            }
            catch (Exception)
            {
            }
        }

        public override bool IsTimingAvailable()
        {
            return IsDevicePresent();
        }

        /// <summary>
        /// Serial ports are not probed; presence is reported true, and so is IsTimingAvailable.
        /// </summary>
        public override bool IsDevicePresent()
        {
            return true;
        }

        private void InitializeSerialPort()
        {
            try
            {
                // clean previous init

                if (_gpsSerialDataPort != null)
                {
                    // Unsubscribing before disposal stops the old port's events from reaching this
                    // instance.
                    _gpsSerialDataPort.DataAvailable -= OnGPSDataAvailable;

                    if (_gpsSerialDataPort.IsOpen) _gpsSerialDataPort.Close();
                    _gpsSerialDataPort.Dispose();
                    _gpsSerialDataPort = null;
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            try
            {
                _gpsSerialDataPort = new SerialConnection
                {
                    // 4800, none, 8, 1
                    Options = new SerialOptions(_portName, 4800, Parity.None, 8, CommStopBits.One)
                };
                _gpsSerialDataPort.DataAvailable += OnGPSDataAvailable;

                try
                {
                    // IsRunning becomes true as soon as the port opens, before any data; an open
                    // failure is only written to the console and leaves IsRunning unchanged.
                    _gpsSerialDataPort.Open();
                    IsRunning = true;
                }
                catch (Exception e)
                {
                    Console.WriteLine("SerialGPS.InitializeSerialPort Exception: " + e.Message);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Runs on a timer thread when 3 s pass without a complete line; it resets the state but
        /// does not notify the consumer.
        /// </summary>
        private void DataTimerCallback(object data)
        {
            Console.WriteLine(@"SerialGPS.DataTimerCallback");
            Fix = GPSFix.NoFix_0;
            Latitude = 0.0;
            Longitude = 0.0;
            IsRunning = false;
            HeartBeat = false;
        }

        /// <summary>
        /// Any error while closing or disposing is swallowed, and the port field is left as is if
        /// Close throws.
        /// </summary>
        private void CloseSerialPort()
        {
            try
            {
                if (_gpsSerialDataPort.IsOpen) _gpsSerialDataPort.Close();
                _gpsSerialDataPort.Dispose();
                _gpsSerialDataPort = null;
            }
            catch { }
        }

        private void ProcessDataBuffer()
        {
            while (true)
            {
                // block until there is data in the buffer and a flag to continue
                _threadRunEvent.WaitOne();

                string sData;

                lock (_lockObj)
                {
                    // A wake with no complete line leaves the buffer untouched; continue goes
                    // straight back to WaitOne, skipping the stop-flag check at the end of the
                    // loop.
                    if ((_buffer.Length <= 0) || !_buffer.ToString().Contains("\r\n"))
                        continue;

                    sData = _buffer.ToString();
                    // Only complete sentences are taken; a trailing partial sentence after the
                    // last CRLF stays in the buffer until the rest of it arrives.
                    int completeLength = sData.LastIndexOf("\r\n") + 2;
                    // For "A\r\nB\r\nC" the last CRLF is at index 4, so completeLength is 6,
                    // "A\r\nB\r\n" is parsed and "C" stays.
                    sData = sData.Substring(0, completeLength);
                    _buffer.Remove(0, completeLength);
                }

                if (!string.IsNullOrEmpty(sData))
                {

                    // kick data timeout counter
                    KickDataTimer();

                    // RemoveEmptyEntries drops blank lines between consecutive CRLFs.
                    string[] lines = sData.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string line in lines)
                    {
                        try
                        {
                            // A malformed sentence is dropped here so it cannot end the thread.
                            ParseGPSData(line);
                        }
                        catch (Exception) { }
                    }

                }

                // The flag is checked only after a wake that found complete lines.
                if (_stopGPS)
                {
                    break;
                }
            }

            try
            {
                // close the serial port and reset the reported state
                CloseSerialPort();

                // Once the loop ends, the state is zeroed and the consumer is told isRunning
                // false; _stopGPS is then cleared for the next run.
                Latitude = 0.0;
                Longitude = 0.0;
                Fix = GPSFix.NoFix_0;
                TOW = 0.0;
                WN_DAYS = 0;
                IsRunning = false;

                if (GPSConsumer != null)
                {
                    GPSConsumer.PassGPSData(0.0, 0.0, 0, 0.0, 0, false);
                }

                _stopGPS = false;
            }
            catch (Exception)
            {
            }
        }

        private void CreateDataProcessThread()
        {
            // Any previous thread is aborted and awaited before a new one is made.
            if (_dataProcThread != null)
            {
                _dataProcThread.Abort();
                _dataProcThread.Join(HEARTBEAT_TIMER_DURATION_MS);
                while (_dataProcThread.IsAlive)
                {
                    Thread.Sleep(HEARTBEAT_TIMER_DURATION_MS);
                }
            }

            // Background, so this thread does not keep the process alive.
            _dataProcThread = new Thread(ProcessDataBuffer) { IsBackground = true };
            _dataProcThread.Start();
        }

        private void ParseGPSData(string gpsData)
        {
            // GSV lines never reach the parser here; once _gotPVT is set they are ignored
            // entirely.
            if (gpsData.StartsWith(@"$GPGSV"))
            {
                // tell the world that we have a satellite but no lock yet so no PVT solution yet
                if (!_gotPVT)
                {
                    Latitude = 0.0;
                    Longitude = 0.0;
                    Fix = GPSFix.NoFix_0;
                    TOW = 0.0;
                    WN_DAYS = 0;
                    IsRunning = true;
                    OnHeartBeat();

                    if (GPSConsumer != null)
                        GPSConsumer.PassGPSData(0, 0, 0, 0, 0, true);
                }
            }

            else if (gpsData.StartsWith("$GP"))
            {
                // Any other $GP sentence sets the flag before parsing, even one that fails the
                // checksum.
                if (!_gotPVT)
                    _gotPVT = true;

                // Each sentence type updates only some parser values, so values stored from
                // earlier sentences are reported for every line.
                _nmeaParser.Parse(gpsData);

                // SatFix 1 maps to NoFix_0, 2 to TwoD and 3 to ThreeD; any other value, including
                // 0 before the first GSA, leaves Fix unchanged.
                switch (_nmeaParser.SatFix)
                {
                    case 1:
                        Fix = GPSFix.NoFix_0;
                        break;
                    case 2:
                        Fix = GPSFix.TwoD;
                        break;
                    case 3:
                        Fix = GPSFix.ThreeD;
                        break;
                }

                Latitude = _nmeaParser.Latitude;
                Longitude = _nmeaParser.Longitude;
                TOW = 0.0;
                WN_DAYS = 0;
                IsRunning = true;

                // sync the time only on fix found, fix lost is ignored
                if (RunTimeSync && (Fix != GPSFix.NoFix_0))
                {
                    bool _isOk = false;
                    string _error = String.Empty;

                    try
                    {
                        // change system time to satellite time
                        DateTime dt = _nmeaParser.SatelliteTime.ToLocalTime();
                        SystemTime.SetSystemLocalTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second, dt.Millisecond);
                        _isOk = true;
                        _error = @"GPS time sync complete.";
                    }
                    catch (Exception)
                    {
                        _isOk = false;
                        _error = @"GPS time sync failed.";
                    }
                    finally
                    {
                        RunTimeSync = false;
                        OnTimeSyncDone(_isOk, _error);
                    }
                }
                OnHeartBeat();

                if (GPSConsumer != null)
                {
                    // The consumer receives the raw SatFix code with zero time values.
                    GPSConsumer.PassGPSData(_nmeaParser.Latitude, _nmeaParser.Longitude, _nmeaParser.SatFix, 0, 0, true);
                }
            }
        }

        private void KickDataTimer()
        {
            if (_dataTimer != null)
            {
                _dataTimer.Dispose();
                _dataTimer = null;
            }

            // Period -1 (Timeout.Infinite) makes the timer one-shot; disposing and recreating it
            // restarts the 3 s countdown.
            _dataTimer = new Timer(DataTimerCallback, null, DATA_TIMEOUT_MS, -1);
        }

        private void OnHeartBeat()
        {
            // HeartBeat is set true at most once per period until HeartbeatTimerCallback re-arms
            // the flag.
            if (!_canPulseHeartbeat)
                return;

            HeartBeat = true;
            _canPulseHeartbeat = false;
        }

        private void HeartbeatTimerCallback(object data)
        {
            _canPulseHeartbeat = true;
        }

        /// <summary>
        /// Runs on the port's event thread and holds _lockObj while reading all available data, so
        /// the processing thread never sees a half-appended chunk.
        /// </summary>
        private void OnGPSDataAvailable(object sender, EventArgs e)
        {
            lock (_lockObj)
            {
                if (_stopGPS)
                {
                    // if user wants to stop the GPS, ignore the data
                    return;
                }

                string sData = string.Empty;

                // reading can fail when the device is removed
                try
                {
                    sData = _gpsSerialDataPort.Read(_gpsSerialDataPort.Available);
                }
                catch (Exception)
                {
                    // A failed read marks the port not running and drops that chunk.
                    IsRunning = false;
                    sData = string.Empty;
                }

                if (string.IsNullOrEmpty(sData))
                    return;

                _buffer.Append(sData);

                // Wakes the processing thread for the text just appended.
                _threadRunEvent.Set();
            }
        }
    }
}
