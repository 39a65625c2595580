/*
 * Represents one Nomad landline unit as an audio device. It wraps a NomadDevice opened on
 * interface 4, watches WMI USB events to notice unplugging, and polls status every second to track
 * high-speed USB. Construction wires events and starts USB watching; Initialize must then run to
 * open the hardware, load firmware, read the identity, fix the channel count at six for Kraken and
 * four otherwise, and create one LandLineChannelNomad per channel. Landline events from the
 * hardware are routed to the channel with the same index, and sample rates are cached per channel
 * and translated to the native SampleRate before they are sent.
 */
using System;
using System.Globalization;
using System.Management;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Timers;
using Welsaro.Components.Messages.Enums;
using Welsaro.Components.TaskFramework.Devices;
using Miroria.Components.Hardware.Interfaces;
using Miroria.Components.Shared;
using EventArgs = System.EventArgs;

namespace Miroria.Components.Hardware.Source
{
    /// <summary>
    /// NomadLandLineDevice
    /// </summary>
    public class NomadLandLineDevice : IAudioDevice, IDisposable
    {
        #region Fields
        /// <summary>
        /// Native device wrapper exposed through NomadDevice; the constructor creates it and
        /// Initialize disposes it if setup fails.
        /// </summary>
        private NomadDevice _baseDevice;
        /// <summary>
        /// WMI watcher for USB events; it stays null where event watching is not implemented, and
        /// StopUSBEventDetection then does nothing.
        /// </summary>
        private ManagementEventWatcher w;
        private readonly log4net.ILog _log;
        private const int STATUS_INTERVAL = 1000;  // One second
        private DeviceIdentifier _deviceIdentifier;
        /// <summary>
        /// Backing value for HighSpeedUsb, refreshed by each successful status read.
        /// </summary>
        private bool _highSpeedUsb;
        /// <summary>
        /// Identity cache filled by Initialize and refreshed after SerialNumber is set.
        /// </summary>
        private DateTime _deviceDate;
        private uint _serialNumber;

        /// <summary>
        /// The interval at which we query the device status
        /// </summary>
        private readonly Timer _statusTimer = new Timer(STATUS_INTERVAL);

        /// <summary>
        /// Six entries, one per landline channel, enough for a six-channel Kraken unit.
        /// </summary>
        private AudioSampleRate[] _audioSampleRate = new AudioSampleRate[6];

        /// <summary>
        /// Both arrays stay null until Initialize finishes and then hold the same channel objects
        /// at indexes 0 to ChannelCount - 1.
        /// </summary>
        private IAudioChannel[] _audioChannels;
        private ILandLineChannel[] _landLineChannels;
        public bool IsLicensedForLandLine { get; set; }
        #endregion

        #region Properties

        public NomadDevice NomadDevice => _baseDevice;

        public bool HighSpeedUsb
        {
            get => _highSpeedUsb;
            set
            {
                // Logs only on a change to true, so repeated polls that report high speed log
                // once.
                if (_highSpeedUsb != value)
                {
                    _highSpeedUsb = value;
                    if (_highSpeedUsb)
                    {
                        _log.Warn("High Speed USB");
                    }
                }
            }
        }

        public DateTime DeviceDate => _deviceDate;

        public bool IsHardwareConnected { get; private set; }

        public event EventHandler LostHardwareConnection;

        public IAudioChannel[] AudioChannels => _audioChannels;

        public ILandLineChannel[] LandLineChannels => _landLineChannels;

        public string SerialNumber
        {
            // Formats the cached serial as eight uppercase hex digits, so 0x1A2B reads as
            // 00001A2B.
            get => _serialNumber.ToString("X8");
            set
            {
                // The value is parsed as hexadecimal, so "00001A2B" becomes 6699, and is written
                // with the current time as the device date; the identity is then read back so the
                // cached serial and date match what the device stores.
                if (!_baseDevice.ProgramDeviceIdentity(Convert.ToUInt32(value, 16), DateTime.Now))
                {
                    throw new Exception("Failed to program device identity.");
                }

                if (!_baseDevice.ReadDeviceIdentity(out _serialNumber, out _deviceDate))
                {
                    throw new Exception("Failed to retrieve device identity.");
                }
            }
        }

        /// <summary>
        /// Takes the high 32 bits of the date's Windows file time (100-nanosecond ticks since 1601
        /// UTC), so the code steps up about every 429.5 seconds, and prints it in decimal.
        /// </summary>
        public string DateCode => ((uint)(_deviceDate.ToFileTime() >> 32)).ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// This Nomad device doesn't have a flag in DotNet to specifically receive the hangup tone detection event
        /// </summary>
        public bool HasHangupToneDetection => false;

        /// <summary>
        /// Set by Initialize to 6 for Kraken and 4 otherwise; CreateAudioChannels sizes both
        /// channel arrays from it.
        /// </summary>
        public int ChannelCount { get; set; }

        public AudioSampleRate MaxSampleRate { get; set; }
        #endregion

        #region Construction and Initialization
        /// <summary>
        /// Constructor for NomadLandLineDevice.
        /// </summary>
        /// <param name="welsaroDeviceIdentifier"></param>
        public NomadLandLineDevice(DeviceIdentifier welsaroDeviceIdentifier)
        {
            _log = log4net.LogManager.GetLogger(GetType().Name);
            // Interface number 4 is used for every device type this class is given.
            var ifNumber = 4u;
            _baseDevice = new NomadDevice(ifNumber);
            _deviceIdentifier = welsaroDeviceIdentifier;
            _baseDevice.LandlineEventReceived += LandLineReceivedEventHandler;
            // USB watching starts in the constructor, so a watcher failure other than
            // NotImplementedException makes construction throw.
            StartUSBEventDetection();

            // The timer is only wired here; Initialize starts it once the device has answered, and
            // Elapsed then runs UpdateDeviceStatus on a thread-pool thread every STATUS_INTERVAL
            // milliseconds.
            _statusTimer.Elapsed += (sender, args) =>
            {
                UpdateDeviceStatus();
            };
        }

        #region LandLine event handling

        public void LandLineReceivedEventHandler(int channel, LandLineEventArgs e)
        {
            // Any exception is swallowed, so events that arrive before CreateAudioChannels has
            // filled LandLineChannels, or that carry an index outside it, are dropped.
            try
            {
                ((LandLineChannelNomad)LandLineChannels[channel]).LandLineEventReceived(e);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        #endregion

        /// <summary>
        /// Initializes the device for the first time by setting up firmware, programming
        /// the identity, etc.
        /// </summary>
        public void Initialize()
        {
            try
            {
                // Each step must succeed before the next; any failure throws into the catch below,
                // which logs, disposes the base device and rethrows the original exception.
                var deviceInitStatus = _baseDevice.Open(_deviceIdentifier);

                if (deviceInitStatus != InitializationStatus.Success)
                {
                    throw new Exception($"Failed to open Landline device. {deviceInitStatus}");
                }

                // Initialize the device & load any needed firmware
                deviceInitStatus = _baseDevice.Initialize(_baseDevice.SetupFirmwareFileName, _baseDevice.FpgaFileName, true);

                if (deviceInitStatus != InitializationStatus.Success)
                {
                    throw new Exception($"Failed to initialize Landline device. {deviceInitStatus}");
                }

                // This first status read both confirms that the device answers and sets
                // HighSpeedUsb.
                if (!UpdateDeviceStatus())
                {
                    throw new Exception($"{_deviceIdentifier.DeviceType.ToString()} Landline device is not responding.");
                }

                if (!_baseDevice.ReadDeviceIdentity(out _serialNumber, out _deviceDate))
                {
                    throw new Exception("Failed to retrieve device identity.");
                }

                if (_deviceIdentifier.DeviceType == DeviceType.Kraken)
                {
                    ChannelCount = 6;
                }
                else
                {
                    ChannelCount = 4;
                }

                // The LED sweep runs on a background task that is not awaited, so Initialize
                // carries on while it runs; each colour except Dark lights every channel in turn
                // for 25 ms, so six channels take about 150 ms per colour.
                Task.Factory.StartNew(() =>
                {
                    // Flash all the LEDS
                    foreach (LEDColor color in Enum.GetValues(typeof(LEDColor)))
                    {
                        if (color != LEDColor.Dark)
                        {
                            for (int channelIndex = 0; channelIndex < ChannelCount; channelIndex++)
                            {
                                _baseDevice.SetLedColor(channelIndex, color);
                                System.Threading.Thread.Sleep(25);
                                _baseDevice.SetLedColor(channelIndex, LEDColor.Dark);
                            }
                        }
                    }
                });

                // Polling starts only after every setup step has succeeded.
                _statusTimer.Start();

                IsHardwareConnected = true;
            }
            catch (Exception ex)
            {
                _log.Fatal(ex.Message);
                _baseDevice.Dispose();
                throw;
            }

            // Now that the device is initialized, setup the channels
            CreateAudioChannels();
        }

        /// <summary>
        /// Runs outside the try in Initialize, so a failure while creating channels does not
        /// dispose the base device; each channel is initialized as it is created and stored in both
        /// arrays at the same index.
        /// </summary>
        private void CreateAudioChannels()
        {
            _audioChannels = new IAudioChannel[ChannelCount];
            _landLineChannels = new ILandLineChannel[ChannelCount];

            for (var channelIndex = 0; channelIndex < ChannelCount; channelIndex++)
            {
                LandLineChannels[channelIndex] = new LandLineChannelNomad(this, channelIndex);
                LandLineChannels[channelIndex].InitializeLLChannel();
                AudioChannels[channelIndex] = LandLineChannels[channelIndex];
            }
        }

        #endregion

        #region Device status

        /// <summary>
        /// Subscribes to WMI creation, deletion and modification events for
        /// Win32_USBControllerDevice, polled every 3 seconds, and sends each one to
        /// UsbEventArrived.
        /// </summary>
        internal void StartUSBEventDetection()
        {
            try
            {
                var wqeQuery = new WqlEventQuery();
                wqeQuery.EventClassName = "__InstanceOperationEvent";
                wqeQuery.WithinInterval = new TimeSpan(0, 0, 3);
                wqeQuery.Condition = @"TargetInstance ISA 'Win32_USBControllerDevice' ";
                w = new ManagementEventWatcher(wqeQuery);
                w.EventArrived += UsbEventArrived;
                w.Start();
            }
            catch (NotImplementedException ex)
            {
                // Mono's System.Management has no WMI event watching: unplugging goes unnoticed there.
                _log.Warn("USB event detection is not available", ex);
                w = null;
            }
            catch (Exception ex)
            {
                // Any other failure releases the watcher before the exception leaves the method.
                StopUSBEventDetection();
                throw ex;
            }
        }

        internal void StopUSBEventDetection()
        {
            if (w == null) return;
            w.EventArrived -= UsbEventArrived;
            w.Stop();
            w.Dispose();
        }

        /// <summary>
        /// Runs on the WMI callback thread for any USB change, not only this device's; the device
        /// is marked disconnected only when it is no longer found and LostHardwareConnection has a
        /// subscriber, so without one IsHardwareConnected stays true.
        /// </summary>
        public void UsbEventArrived(object sender, EventArrivedEventArgs e)
        {
            if (!IsMiroriaDeviceConnected(_deviceIdentifier) && LostHardwareConnection != null)
            {
                IsHardwareConnected = false;
                LostHardwareConnection(this, new EventArgs());
            }
        }

        /// <summary>
        /// Returns false when the status query fails, leaving HighSpeedUsb unchanged.
        /// </summary>
        private bool UpdateDeviceStatus()
        {
            StatusFlags flags;
            bool status = _baseDevice.GetStatus(out flags);

            if (status)
            {
                HighSpeedUsb = (flags & StatusFlags.HighSpeedUsb) == StatusFlags.HighSpeedUsb;
            }

            return status;
        }

        private bool IsMiroriaDeviceConnected(DeviceIdentifier deviceIdentifier)
        {
            try
            {
                // Builds the PnP device ID from the native path, so
                // usb#vid_1234&pid_abcd#sn01#{...} becomes USB\VID_1234&PID_ABCD\SN01; a path that
                // does not match the pattern yields false.
                Regex r = new Regex(@"usb#vid_(.{4})&pid_(.{4})#(.+)#\{(.*)\}");
                var m = r.Match(deviceIdentifier.DevicePath);
                var targetDeviceId = string.Empty;

                if (m.Success)
                {
                    var vid = m.Groups[1];
                    var pid = m.Groups[2];
                    var sn = m.Groups[3];
                    targetDeviceId = $@"USB\VID_{vid}&PID_{pid}\{sn}".ToUpper();
                    // Each USB controller-to-device association is checked; its Dependent
                    // reference names the attached device, whose DeviceID is upper-cased and
                    // compared with the target.
                    var searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_USBControllerDevice");

                    foreach (ManagementObject queryObj in (searcher.Get()))
                    {
                        // A failure on one entry is written to the console and the search
                        // continues with the next.
                        try
                        {
                            using (var prop = new ManagementObject(queryObj["Dependent"].ToString()))
                            {
                                prop.Get();

                                if (prop.Properties.Count == 0)
                                {
                                    Console.WriteLine("No further device properties, device removed?");
                                }

                                if (prop.Properties["DeviceID"].Value.ToString().ToUpper().Equals(targetDeviceId))
                                {
                                    return true;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex);
                        }
                    }
                }
            }
            catch (ManagementException err)
            {
                // Only management errors raised outside the per-entry catch, such as from the
                // query itself, get here and are rethrown.
                throw err;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Stopping is not supported by this device.
        /// </summary>
        public void Stop()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// channelIndex must be 0 to 5, or the array index throws.
        /// </summary>
        public AudioSampleRate GetSampleRateByChannelIndex(int channelIndex)
        {
            return AudioSampleRates[channelIndex];
        }

        private AudioSampleRate[] AudioSampleRates
        {
            get =>  _audioSampleRate;
            set => _audioSampleRate = value;
        }

        public void SetSampleRateByChannelIndex(int channelIndex, AudioSampleRate audioSampleRate)
        {
            // The rate is cached first because GetNomadSampleRateByChannelIndex reads it back from
            // the cache to choose the native rate.
            AudioSampleRates[channelIndex] = audioSampleRate;

            //Translate the MTF SampleRate to the Nomad SampleRate.
            var nomadSampleRate = GetNomadSampleRateByChannelIndex(channelIndex);

            _baseDevice.SetSampleRate(channelIndex, nomadSampleRate);

            _log.InfoFormat("Channel {0} sample rate set to {1}", channelIndex, nomadSampleRate);
        }

        public SampleRate GetNomadSampleRateByChannelIndex(int channelIndex)
        {
            // Unknown or unset values log an error and fall back to 8 kHz.
            switch (AudioSampleRates[channelIndex])
            {
                case AudioSampleRate.Rate8kHz:
                    return SampleRate.Rate8K;
                case AudioSampleRate.Rate16kHz:
                    return SampleRate.Rate16K;
                case AudioSampleRate.Rate32kHz:
                    return SampleRate.Rate32K;
                case AudioSampleRate.Rate48kHz:
                    return SampleRate.Rate48K;
                default:
                    _log.ErrorFormat("Invalid sample rate conversion");
                    return SampleRate.Rate8K;
            }
        }

        /// <summary>
        /// Only caches the rate for channels 0 to 5; nothing is sent to the hardware.
        /// </summary>
        public void SetSampleRate(AudioSampleRate audioSampleRate)
        {
            AudioSampleRates[0] = audioSampleRate;
            AudioSampleRates[1] = audioSampleRate;
            AudioSampleRates[2] = audioSampleRate;
            AudioSampleRates[3] = audioSampleRate;
            AudioSampleRates[4] = audioSampleRate;
            AudioSampleRates[5] = audioSampleRate;
        }

        /// <summary>
        /// Dispose is required for the IAudioDevice Interface but is never used.
        /// </summary>
        public void Dispose()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This function is contained in the IAudioDevice Interface, but is never used.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="audioSampleRate"></param>
        public void SetSampleRatePerChannel(int channelIndex, AudioSampleRate audioSampleRate)
        {
            throw new NotSupportedException();
        }

        public void SetSampleRateBySingleChannelIndex(int channelIndex, AudioSampleRate audioSampleRate)
        {
            // Converts from the argument rather than the cache, then caches and sends, which has
            // the same effect as SetSampleRateByChannelIndex; an unknown rate is still cached as
            // given while the hardware gets 8 kHz.
            var nomadSampleRate = SampleRate.Rate8K;

            switch (audioSampleRate)
            {
                case AudioSampleRate.Rate8kHz:
                    nomadSampleRate = SampleRate.Rate8K;
                    break;
                case AudioSampleRate.Rate16kHz:
                    nomadSampleRate = SampleRate.Rate16K;
                    break;
                case AudioSampleRate.Rate32kHz:
                    nomadSampleRate = SampleRate.Rate32K;
                    break;
                case AudioSampleRate.Rate48kHz:
                    nomadSampleRate = SampleRate.Rate48K;
                    break;
                default:
                    _log.ErrorFormat("Invalid sample rate conversion");
                    nomadSampleRate = SampleRate.Rate8K;
                    break;
            }

            AudioSampleRates[channelIndex] = audioSampleRate;

            _baseDevice.SetSampleRate(channelIndex, nomadSampleRate);

            _log.InfoFormat("Channel {0} sample rate set to {1}", channelIndex, nomadSampleRate);                       
        }
    }
}
