/*
 * Wraps a Nomad-family audio and Bluetooth box, four channels or six for Kraken, behind the
 * IAudioDevice and IBluetoothHardware interfaces, passing hardware work to a NomadDevice it
 * creates. The constructor sizes the per-channel sample-rate cache, subscribes to the base
 * device's Bluetooth and output-channel events and starts a WMI watch for USB changes. Initialize
 * must then run to open the hardware, load its firmware, read status and identity, start a
 * one-second status poll and build the channel objects. Polled status bits become change-only
 * over-range notifications per channel, base-device events are routed by index to
 * BluetoothChannelNomad objects, and USB changes that leave the device absent raise
 * LostHardwareConnection.
 */
using System;
using System.Globalization;
using System.Timers;
using log4net;
using MethodTimer;
using Welsaro.Components.TaskFramework.Devices;
using Miroria.Components.Hardware.Interfaces;
using Miroria.Components.Shared;
using SampleRate = Miroria.Components.Hardware.Interfaces.SampleRate;
using System.Management;
using System.Text.RegularExpressions;
using Welsaro.Components.Messages.Enums;
using Timer = System.Timers.Timer;
using Task = System.Threading.Tasks.Task;

namespace Miroria.Components.Hardware.Source
{
    /// <summary>
    /// Each channel is one BluetoothChannelNomad stored in both AudioChannels and
    /// BluetoothChannels; both arrays stay null until Initialize succeeds.
    /// </summary>
    public class NomadBluetoothDevice : IAudioDevice, IBluetoothHardware
    {
        #region Hardware detection tracking fields
        /// <summary>
        /// Poll period in milliseconds, so over-range and USB-speed changes are picked up within
        /// about one second.
        /// </summary>
        private const int STATUS_INTERVAL = 1000;

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so UpdateDeviceStatus and
        /// the over-range setters run off the caller's thread. It is started only near the end of a
        /// successful Initialize.
        /// </summary>
        private readonly Timer _statusTimer = new Timer(STATUS_INTERVAL);
        #endregion Version Tracking
        /// <summary>
        /// Raised from UsbEventArrived on the WMI watcher's thread; it can fire again on each later
        /// USB change while the device stays absent.
        /// </summary>
        public event EventHandler LostHardwareConnection;
        private readonly ILog _log;
        /// <summary>
        /// Filled by CreateAudioChannels with one entry per channel, indexed 0 to ChannelCount-1.
        /// </summary>
        private IAudioChannel[] _audioChannels;
        private IBluetoothChannel[] _bluetoothChannels;

        /// <summary>
        /// Last over-range state per channel, 1 to 6; each ChNOverRange setter compares against its
        /// own field so only changes reach the channel.
        /// </summary>
        private bool _ch1OverRange;

        private bool _ch2OverRange;

        private bool _ch3OverRange;

        private bool _ch4OverRange;

        private bool _ch5OverRange;

        private bool _ch6OverRange;

        /// <summary>
        /// Filled together with the serial number by ReadDeviceIdentity in Initialize or the
        /// SerialNumber setter; DateCode derives from it.
        /// </summary>
        private DateTime _deviceDate;

        /// <summary>
        /// Last USB-speed flag seen, kept so a warning is logged once per change to high speed.
        /// </summary>
        private bool _highSpeedUsb;
        
        #region Device Abstraction Fields

        public bool IsLicensedForHydra { get; set; }
        private NomadDevice _baseDevice;
        /// <summary>
        /// Reported through MaxSampleRate; 48 kHz unless changed from outside.
        /// </summary>
        public AudioSampleRate _maxSampleRate = AudioSampleRate.Rate48kHz;
        /// <summary>
        /// DeviceType chooses four or six channels in the constructor and Initialize; DevicePath is
        /// matched against WMI to detect unplugging.
        /// </summary>
        private DeviceIdentifier _deviceIdentifier;

        /// <summary>
        /// SerialNumber shows this as eight uppercase hex digits, e.g. 0x1A2B becomes 00001A2B.
        /// </summary>
        private uint _serialNumber;

        /// <summary>
        /// Null after Dispose.
        /// </summary>
        public NomadDevice NomadDevice
        {
            get { return _baseDevice; }
        }
        #endregion 

        #region Status Fields

        public bool Ch1OverRange
        {
            get { return _ch1OverRange; }
            set
            {
                // The channel is notified only on a change, not on every one-second poll. Repeated
                // over-range readings therefore raise one notification. The first read, in
                // Initialize, comes before the channels exist, and none is notified.
                if (_ch1OverRange != value)
                {
                    _ch1OverRange = value;
                    ((BluetoothChannelNomad)BluetoothChannels?[0])?.ChannelOverRange(_ch1OverRange);
                }
            }
        }

        /// <summary>
        /// Same change-only pattern as Ch1OverRange, forwarding to the channel at index 1.
        /// </summary>
        public bool Ch2OverRange
        {
            get { return _ch2OverRange; }
            set
            {
                if (_ch2OverRange != value)
                {
                    _ch2OverRange = value;
                    ((BluetoothChannelNomad)BluetoothChannels?[1])?.ChannelOverRange(_ch2OverRange);
                }
            }
        }

        public bool Ch3OverRange
        {
            get { return _ch3OverRange; }
            set
            {
                if (_ch3OverRange != value)
                {
                    _ch3OverRange = value;

                    ((BluetoothChannelNomad)BluetoothChannels?[2])?.ChannelOverRange(_ch3OverRange);
                }
            }
        }

        public bool Ch4OverRange
        {
            get { return _ch4OverRange; }
            set
            {
                if (_ch4OverRange != value)
                {
                    _ch4OverRange = value;
                    ((BluetoothChannelNomad)BluetoothChannels?[3])?.ChannelOverRange(_ch4OverRange);
                }
            }
        }

        /// <summary>
        /// Set only for Kraken by UpdateDeviceStatus, so on four-channel devices it stays false and
        /// index 4 is never read.
        /// </summary>
        public bool Ch5OverRange
        {
            get { return _ch5OverRange; }
            set
            {
                if (_ch5OverRange != value)
                {
                    _ch5OverRange = value;
                    ((BluetoothChannelNomad)BluetoothChannels?[4])?.ChannelOverRange(_ch5OverRange);
                }
            }
        }

        public bool Ch6OverRange
        {
            get { return _ch6OverRange; }
            set
            {
                if (_ch6OverRange != value)
                {
                    _ch6OverRange = value;
                    ((BluetoothChannelNomad)BluetoothChannels?[5])?.ChannelOverRange(_ch6OverRange);
                }
            }
        }

        /// <summary>
        /// Only a change to high speed is logged; a drop back to false is stored silently.
        /// </summary>
        public bool HighSpeedUsb
        {
            get { return _highSpeedUsb; }
            set
            {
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
        #endregion

        /// <summary>
        /// Does no hardware I/O apart from starting the WMI watcher; a failure there other than
        /// NotImplementedException propagates out of the constructor. ChannelCount stays 0 until
        /// Initialize.
        /// </summary>
        public NomadBluetoothDevice(DeviceIdentifier welsaroDeviceIdentifier)
        {
            _log = LogManager.GetLogger(GetType().Name);

            // Kraken boxes have three channel pairs and other types two; the same count sizes both
            // the sample-rate cache and the NomadDevice.
            uint channelCount = 4;
             if (welsaroDeviceIdentifier.DeviceType == DeviceType.Kraken)
                channelCount = 6;

             // Entries hold the enum's default value until one of the sample-rate setters runs.
             _audioSampleRate = new AudioSampleRate[channelCount];

             _baseDevice = new NomadDevice(channelCount);
             _deviceIdentifier = welsaroDeviceIdentifier;

            // Both handlers use the channel index from the base device directly as an index into
            // BluetoothChannels.
            _baseDevice.BluetoothEventReceived += BluetoothEventReceived;
            _baseDevice.OutputChannelEventReceived += OutputChannelEventReceived;

            // Watching starts before Initialize, so a USB change can trigger the presence check
            // before the hardware is opened.
            StartUSBEventDetection();

            // set up status timer
            _statusTimer.Elapsed += (sender, args) => UpdateDeviceStatus();
        }

        /// <summary>
        /// Set true at the end of a successful Initialize and false when UsbEventArrived finds the
        /// device gone and has subscribers.
        /// </summary>
        public bool IsHardwareConnected { get; private set; }

        private AudioSampleRate[] _audioSampleRate;

        private AudioSampleRate[] AudioSampleRates
        {
            get { return _audioSampleRate; }
            set { _audioSampleRate = value; }
        }
        /// <summary>
        /// Returns the cached rate, not one read from hardware; indexes 4 and 5 exist only on
        /// Kraken, otherwise the array read throws IndexOutOfRangeException.
        /// </summary>
        public AudioSampleRate GetSampleRateByChannelIndex(int channelIndex)
        {
            return AudioSampleRates[channelIndex];
        }
        /// <summary>
        /// The hardware takes rates per pair, so one index changes both channels of its pair: index
        /// 3 stores into entries 2 and 3 and sends Channels3And4. An index outside 0 to 5 matches
        /// no case, and the array read in GetNomadSampleRateByChannelIndex then throws.
        /// </summary>
        public void SetSampleRateByChannelIndex(int channelIndex, AudioSampleRate audioSampleRate)
        {
            ChannelPair channelPair = ChannelPair.Channels1And2;
            String channelPairDesc = String.Empty;

            switch (channelIndex)
            {
                case 0:
                case 1:
                    channelPair = ChannelPair.Channels1And2;
                    channelPairDesc = "1 and 2";
                    AudioSampleRates [0] = audioSampleRate;
                    AudioSampleRates [1] = audioSampleRate;
                    break;
                case 2:
                case 3:
                    channelPair = ChannelPair.Channels3And4;
                    channelPairDesc = "3 and 4";
                    AudioSampleRates [2] = audioSampleRate;
                    AudioSampleRates [3] = audioSampleRate;
                    break;
                case 4:
                case 5:
                    channelPair = ChannelPair.Channels5And6;
                    channelPairDesc = "5 and 6";
                    AudioSampleRates[4] = audioSampleRate; 
                    AudioSampleRates[5] = audioSampleRate;
                    break;
            }

            // Reads back the value just cached, so the converted rate matches audioSampleRate.
            SampleRate sampleRate = GetNomadSampleRateByChannelIndex(channelIndex);
            _baseDevice.SetSampleRate(sampleRate, channelPair);
            _log.InfoFormat("Channel pair {0} sample rate set to {1}",
                                  channelPairDesc,
                                  sampleRate);
        }
        /// <summary>
        /// Caches and sends one rate pair by pair; pair 5-6 is touched only for Kraken, since the
        /// cache has just four entries otherwise.
        /// </summary>
        public void SetSampleRate(AudioSampleRate audioSampleRate)
        {
            this.AudioSampleRates[0] = audioSampleRate;
            this.AudioSampleRates[1] = audioSampleRate;
            this.AudioSampleRates[2] = audioSampleRate;
            this.AudioSampleRates[3] = audioSampleRate;
            SetChannelPairSamplingRate(ChannelPair.Channels1And2, audioSampleRate);
            SetChannelPairSamplingRate(ChannelPair.Channels3And4, audioSampleRate);
            if (_deviceIdentifier.DeviceType == DeviceType.Kraken)
            {
                this.AudioSampleRates[4] = audioSampleRate;
                this.AudioSampleRates[5] = audioSampleRate;
                SetChannelPairSamplingRate(ChannelPair.Channels5And6, audioSampleRate);
            }
        }

        /// <summary>
        /// Changes only the cache; nothing is sent, so the hardware keeps its rate until a pair or
        /// single-channel setter sends one.
        /// </summary>
        public void SetSampleRatePerChannel(int channelIndex, AudioSampleRate audioSampleRate)
        {
            AudioSampleRates[channelIndex] = audioSampleRate;
        }

        /// <summary>
        /// Subscribes to WMI creation, deletion and modification events for
        /// Win32_USBControllerDevice and hands each to UsbEventArrived. The events cover every USB
        /// device on the machine, so the handler has to check this device's presence itself.
        /// </summary>
        internal void StartUSBEventDetection()
        {
            try
            {
                WqlEventQuery query = new WqlEventQuery();
                query.EventClassName = "__InstanceOperationEvent";
                // WMI polls for such instance changes every three seconds, so a removal may take
                // up to that long to be reported.
                query.WithinInterval = new TimeSpan(0, 0, 3);
                query.Condition = @"TargetInstance ISA 'Win32_USBControllerDevice' ";
                w = new ManagementEventWatcher(query);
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
                // Tears down a partly set-up watcher before the exception leaves.
                StopUSBEventDetection();
                throw ex;
            }
        }
        
        #region Device Abstraction Methods
        /// <summary>
        /// Sends one channel's rate through the NomadDevice per-channel overload instead of a pair.
        /// A value outside the four supported rates is logged and sent as 8 kHz, while the cache
        /// keeps the unconverted value.
        /// </summary>
        public void SetSampleRateBySingleChannelIndex(int channelIndex, AudioSampleRate audioSampleRate)
        {
            SampleRate sampleRate = SampleRate.Rate8K;
            switch (audioSampleRate)
            {
                case AudioSampleRate.Rate8kHz:
                    sampleRate = SampleRate.Rate8K;
                    break;
                case AudioSampleRate.Rate16kHz:
                    sampleRate = SampleRate.Rate16K;
                    break;
                case AudioSampleRate.Rate32kHz:
                    sampleRate = SampleRate.Rate32K;
                    break;
                case AudioSampleRate.Rate48kHz:
                    sampleRate = SampleRate.Rate48K;
                    break;
                default:
                    _log.
                        ErrorFormat("Invalid sample rate conversion");
                    sampleRate = SampleRate.Rate8K;
                    break;
            }
            AudioSampleRates[channelIndex] = audioSampleRate;
            _baseDevice.SetSampleRate(channelIndex, sampleRate);
            _log.InfoFormat("Channel {0} sample rate set to {1}",
                                  channelIndex,
                                  sampleRate);
        }

        /// <summary>
        /// Returns at once when no watcher exists, as on Mono or after a failed start.
        /// </summary>
        internal void StopUSBEventDetection()
        {
            if (w == null) return;
            w.EventArrived -= UsbEventArrived;
            w.Stop();
            w.Dispose();
        }
        /// <summary>
        /// Watcher created by StartUSBEventDetection; null when WMI events are unavailable.
        /// </summary>
        ManagementEventWatcher w;
        /// <summary>
        /// Runs on the WMI thread for every USB controller-device change. State is cleared and the
        /// event raised only when the device is absent and someone has subscribed; with no
        /// subscribers IsHardwareConnected keeps its value.
        /// </summary>
        public void UsbEventArrived(object sender, EventArrivedEventArgs e)
        {
            if (IsMiroriaDeviceConnected(_deviceIdentifier) == false)
            {
                if (LostHardwareConnection != null)
                {
                    SharedCompnentInfo.Instance.HasHardwareLostConnection = IsHardwareConnected = false;
                    LostHardwareConnection(this, new EventArgs());
                }
            }
        }
        /// <summary>
        /// Rebuilds the WMI DeviceID from the device path and looks for it among all USB
        /// controller-device links. Example: usb#vid_0f17&amp;pid_2311#sp1#{guid} gives
        /// USB\VID_0F17&amp;PID_2311\SP1. The pattern is lowercase and case-sensitive, so a path
        /// that does not match returns false without any query, which UsbEventArrived treats as
        /// disconnected.
        /// </summary>
        bool IsMiroriaDeviceConnected(DeviceIdentifier deviceIdentifier)
        {
            string deviceId = string.Empty;
            string sPattern = @"usb#vid_(.{4})&pid_(.{4})#(.+)#\{(.*)\}"; //DeviceId='USB\\VID_0F17&PID_2311\\SP1'
            try
            {
                Regex re = new Regex(sPattern);
                Match m = re.Match(deviceIdentifier.DevicePath);

                if (m.Success)
                {
                    var vid = m.Groups[1];
                    var pid = m.Groups[2];
                    var serialNo = m.Groups[3];
                    var guid = m.Groups[4];
                    // Upper-cased, as is the WMI DeviceID below, so the comparison ignores case.
                    deviceId = string.Format("USB\\VID_{0}&PID_{1}\\{2}", vid, pid, serialNo).ToUpper();
                    
                    // Each Win32_USBControllerDevice entry links a controller to a device; its
                    // Dependent property is a WMI object path to the attached device.
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_USBControllerDevice");
                    foreach (ManagementObject usbControllerDevice in searcher.Get())
                    {

                        // A failure on one entry, such as a device vanishing between enumeration
                        // and Get, is printed and the loop moves to the next entry.
                        try
                        {
                            using (ManagementObject usbDevice = new ManagementObject(usbControllerDevice["Dependent"].ToString()))
                            {
                                usbDevice.Get();
                                if (usbDevice.Properties.Count == 0)
                                {
                                    Console.WriteLine("No further device properties, device removed?");
                                }
                                string dependent = usbDevice.Properties["DeviceID"].Value.ToString().ToUpper();
                                if (dependent.Equals(deviceId))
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
            catch (ManagementException mex)
            {
                throw mex;
            }
            // Reached when the path does not match or no entry's DeviceID equals the rebuilt ID.
            return false;
        }

        /// <summary>
        /// Reads one status word and splits it into the flag properties; when GetStatus fails no
        /// property changes. Initialize calls it once as a liveness check, then the timer calls it
        /// every second and discards the result.
        /// </summary>
        private bool UpdateDeviceStatus()
        {
            StatusFlags statusFlags;
            bool success = _baseDevice.GetStatus(out statusFlags);

            // check status flags
            if (success)
            {
                // check over range flags
                Ch1OverRange = (statusFlags & StatusFlags.Ch1OverRange) == StatusFlags.Ch1OverRange;
                Ch2OverRange = (statusFlags & StatusFlags.Ch2OverRange) == StatusFlags.Ch2OverRange;
                Ch3OverRange = (statusFlags & StatusFlags.Ch3OverRange) == StatusFlags.Ch3OverRange;
                Ch4OverRange = (statusFlags & StatusFlags.Ch4OverRange) == StatusFlags.Ch4OverRange;

                // Uses the type reported by the base device; only Kraken has channels 5 and 6.
                if (_baseDevice.NomaDeviceType == DeviceType.Kraken)
                {
                    Ch5OverRange = (statusFlags & StatusFlags.Ch5OverRange) == StatusFlags.Ch5OverRange;
                    Ch6OverRange = (statusFlags & StatusFlags.Ch6OverRange) == StatusFlags.Ch6OverRange;
                }
                // check USB speed flag
                HighSpeedUsb = (statusFlags & StatusFlags.HighSpeedUsb) == StatusFlags.HighSpeedUsb;
            }
            return success;
        }

        /// <summary>
        /// The index is used as-is, so it must be 0 to ChannelCount-1 and the channels must already
        /// exist.
        /// </summary>
        private void BluetoothEventReceived(int channel, BluetoothEventArgs e)
        {
            ((BluetoothChannelNomad)BluetoothChannels[channel]).BluetoothEventReceived(e);
        }
        /// <summary>
        /// Routed by index like BluetoothEventReceived.
        /// </summary>
        private void OutputChannelEventReceived(int channel, OutputChannelEventType eventType)
        {
            ((BluetoothChannelNomad)BluetoothChannels[channel]).OutputChannelEventReceived(eventType);
        }
        /// <summary>
        /// Creates one BluetoothChannelNomad per channel, runs its InitializeBT and stores the same
        /// object in both arrays. Called at the end of Initialize, after ChannelCount has been set.
        /// </summary>
        private void CreateAudioChannels()
        {
            _audioChannels = new IAudioChannel[ChannelCount];
            _bluetoothChannels = new IBluetoothChannel[ChannelCount];
            for (int index = 0; index < ChannelCount; index++)
            {
                BluetoothChannels[index] = new BluetoothChannelNomad(this, index);
                BluetoothChannels[index].InitializeBT();
                AudioChannels[index] = BluetoothChannels[index];
            }
        }
        /// <summary>
        /// Maps the cached rate to the NomadDevice enum with the same table as ConvertSampleRate,
        /// falling back to 8 kHz with an error log.
        /// </summary>
        public SampleRate GetNomadSampleRateByChannelIndex(int channelIndex)
        {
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
        /// Sends one rate to a pair without touching the cache; SetSampleRate updates the cache
        /// itself before calling this. The log labels any pair other than 1-2 and 3-4 as 5 and 6.
        /// </summary>
        public void SetChannelPairSamplingRate(ChannelPair channelPair, AudioSampleRate audioSampleRate)
        {
            _baseDevice.SetSampleRate(ConvertSampleRate(audioSampleRate), channelPair);
            _log.InfoFormat("Channel pair {0} sample rate set to {1}",
                                  channelPair == ChannelPair.Channels1And2 ? "1 and 2" :
                                  channelPair == ChannelPair.Channels3And4 ? "3 and 4" : "5 and 6",
                                  audioSampleRate);
        }

        /// <summary>
        /// Unsupported values are logged and mapped to 8 kHz instead of throwing.
        /// </summary>
        private SampleRate ConvertSampleRate(AudioSampleRate audioSampleRate)
        {
            switch (audioSampleRate)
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


        #endregion

        /// <summary>
        /// DateTime.MinValue until Initialize or the SerialNumber setter reads the identity.
        /// </summary>
        public DateTime DeviceDate
        {
            get { return _deviceDate; }
        }

        #region IDevices implementation
        public AudioSampleRate MaxSampleRate
        {
            get { return _maxSampleRate; }
        }

        public IAudioChannel[] AudioChannels
        {
            get { return _audioChannels; }
        }


        /// <summary>
        /// The setter parses the text as hex ("1A2B" becomes 6699) and writes it with the current
        /// time as the device date. It then reads the identity back, so the cached serial and date
        /// are those the hardware stored. Text that is not hex makes Convert.ToUInt32 throw
        /// FormatException before anything is written.
        /// </summary>
        public string SerialNumber
        {
            get { return _serialNumber.ToString("X8"); }
            set
            {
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
        /// Takes the high 32 bits of the date's file time, 100 ns ticks since 1601 UTC, as a
        /// decimal number; one step spans 2^32 ticks, about 429 seconds. Before the identity is
        /// read the date is DateTime.MinValue, earlier than 1601, so ToFileTime throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public string DateCode
        {
            get { return ((uint)(_deviceDate.ToFileTime() >> 32)).ToString(CultureInfo.InvariantCulture); }
        }

        public bool HasHangupToneDetection { get { return false; } }

        /// <summary>
        /// Zero until Initialize sets 6 for Kraken or 4 otherwise; CreateAudioChannels and the LED
        /// sweep loop up to it.
        /// </summary>
        public int ChannelCount { get; set; }

        #endregion

        #region IPhysicalDevice implementation

        /// <summary>
        /// Steps run in order: open, firmware and FPGA load, status read as a liveness check,
        /// identity read, then ChannelCount, LED sweep, timer and connected flag. Any failure in
        /// these logs, disposes the base device and rethrows, so no timer runs and no channels
        /// exist. CreateAudioChannels runs after the try block, so its exceptions skip that
        /// handler.
        /// </summary>
        [Time]
        public void Initialize()
        {
            try
            {
                InitializationStatus initStatus = _baseDevice.Open(_deviceIdentifier);
                if (initStatus != InitializationStatus.Success)
                {
                    throw new Exception(string.Format("Failed to open Nomad device. {0}", initStatus));
                }

                initStatus = _baseDevice.Initialize(_baseDevice.SetupFirmwareFileName, _baseDevice.FpgaFileName);

                if (initStatus != InitializationStatus.Success)
                {
                    throw new Exception(string.Format("Failed to initialize Nomad device. {0}", initStatus));
                }

                // False here means the device gave no status; the message names the configured
                // device type.
                if (!UpdateDeviceStatus())
                {
                    throw new Exception(string.Format("{0} Hydra device is not responding.", _deviceIdentifier.DeviceType));
                    
                }

                if (!_baseDevice.ReadDeviceIdentity(out _serialNumber, out _deviceDate))
                {
                    throw new Exception("Failed to retrieve device identity.");
                }

                // Same rule as the constructor, so ChannelCount matches the sample-rate cache and
                // the NomadDevice.
                if (_deviceIdentifier.DeviceType == DeviceType.Kraken)
                {
                    ChannelCount = 6;
                }
                else
                {
                    ChannelCount = 4;
                }
                // Started without waiting: for each LEDColor except Dark it lights every channel
                // in turn for 25 ms, so it continues after Initialize returns and runs alongside
                // channel creation.
                Task.Factory.StartNew(() =>
                {
                    foreach (LEDColor color in Enum.GetValues(typeof(LEDColor)))
                    {
                        if (color == LEDColor.Dark)
                            continue;

                        for (int channel = 0; channel < ChannelCount; channel++)
                        {
                            _baseDevice.SetLedColor(channel, color);
                            System.Threading.Thread.Sleep(25);
                            _baseDevice.SetLedColor(channel, LEDColor.Dark);
                        }
                    }
                });
                // Polling starts only once the hardware is open and responding.
                _statusTimer.Start();
                IsHardwareConnected = true;
            }
            catch (Exception ex)
            {
                this._log.Fatal(ex.Message);
                // Releases the base device before the original exception is rethrown unchanged.
                _baseDevice.Dispose();
                throw;
            }
            CreateAudioChannels();
        }

        /// <summary>
        /// Logs, then throws NotImplementedException.
        /// </summary>
        public void Stop()
        {
            _log.Error("Stop Not Implemented!");
            throw new NotImplementedException();
        }

        /// <summary>
        /// Stops USB watching and the status timer before the channels and the base device are
        /// disposed. Afterwards the base device is null, so members that use it, such as
        /// DeviceName, throw NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            StopUSBEventDetection();
            _statusTimer.Stop();
            _statusTimer.Dispose();
            // Without a successful Initialize there are no channels.
            foreach (BluetoothChannelNomad channel in BluetoothChannels ?? new IBluetoothChannel[0])
            {
                channel.Dispose();
            }

            _baseDevice.Dispose();
            _baseDevice = null;
        }

        public event DeviceMessageStringDelegate MessageToDevice;
        public event DeviceMessageStringDelegate MessageFromDevice;
        /// <summary>
        /// Named from the type the base device reports, not the constructor's identifier; other
        /// types fall back to "Nomad Device".
        /// </summary>
        public string DeviceName
        {
            get
            {
                if (_baseDevice.NomaDeviceType == DeviceType.Kraken)
                {
                    return "Kraken Device";
                }
                if (_baseDevice.NomaDeviceType == DeviceType.LandLine)
                {
                    return "Landline Device";
                }
                if (_baseDevice.NomaDeviceType == DeviceType.Hydra)
                {
                    return "Hydra Device";
                }
                return "Nomad Device";
            }
        }

        public uint PhysicalChannelCount
        {
            get { return 0; }
        }

        /// <summary>
        /// Fixed set: Bluetooth, call control and audio quality.
        /// </summary>
        public PhysicalDeviceCaps Caps
        {
            get { return PhysicalDeviceCaps.Bluetooth | PhysicalDeviceCaps.CallControl | PhysicalDeviceCaps.AudioQuality; }
        }

        /// <summary>
        /// Only writes a debug log; no LED state is changed.
        /// </summary>
        public void LEDEnable(int physicalIndex, bool enable)
        {
            _log.Debug("LEDEnable Not Implemented!");
        }
        #endregion

        #region IBluetoothHardware implementation
        /// <summary>
        /// Null until Initialize has created the channels.
        /// </summary>
        public IBluetoothChannel[] BluetoothChannels {get { return _bluetoothChannels; }}

        /// <summary>
        /// Logs and throws; each channel's own InitializeBT is called from CreateAudioChannels.
        /// </summary>
        public void InitializeBT()
        {
            _log.Error("InitializeBT Not Implemented!");
            throw new NotImplementedException();
        }

        /// <summary>
        /// Logs, then throws NotImplementedException.
        /// </summary>
        public void StopBT()
        {
            _log.Error("StopBT Not Implemented!");
            throw new NotImplementedException();
        }
        #endregion 

    }
}
