/*
 * Drives one channel of a Nomad Bluetooth board both as a hands-free (or audio-gateway) Bluetooth
 * channel and as an audio source and recorder, turning property sets and commands into calls on
 * the board device and logging each result. Board events enter through BluetoothEventReceived and
 * are queued on a subject. HandleBluetoothEventReceived takes them one at a time on the thread
 * pool, records each type in a bounded history, updates the remote-device model and channel state,
 * sets the wait handles that pairing, disconnect and hang-up block on, and forwards a summary to
 * the app. Opening and closing the link are started by the LED channel controller's events and
 * finish when the next state change arrives on _stateChanged. InitializeBT must run before
 * anything that dereferences _nomadBTModule or BluetoothModule. Pairing data is held as reversed
 * raw bytes, shown as colon-separated hex, and mirrored into the shared pair history that
 * ConnectToLastDevice can restore from.
 */
using log4net;
using MethodTimer;
using Welsaro.Components.Messages;
using Welsaro.Components.Messages.Classes;
using Welsaro.Components.Messages.Enums;
using Welsaro.Components.MVVM.Classes;
using Welsaro.Components.TaskFramework.Devices;
using Miroria.Components.Hardware.Enums;
using Miroria.Components.Hardware.Interfaces;
using Miroria.Components.Shared;
using Miroria.Windows.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Miroria.Components.Hardware.Source
{
    public class BluetoothChannelNomad : ObservableObject, IBluetoothChannel, IAudioChannel
    {
        /// <summary>
        /// Used as a stream, not a stored flag: open and close emit true when they start work and
        /// false when they finish or refuse, so subscribers see each transition.
        /// </summary>
        private Subject<bool> isBusy;

        public Subject<bool> IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        private ScoPacketType scoPacketType;
        public ScoPacketType ScoPacketType
        {
            get { return scoPacketType; }
            set
            {
                // SetProperty returns true only when the value differs, so the board is written
                // only on a real change and not on repeated assignments of the same type.
                if (SetProperty(ref scoPacketType, value))
                {
                    OnScoPacketTypeChanged();
                }
            }
        }

        /// <summary>
        /// Only stored here; it reaches the board when SetScoPacketType is called, unlike
        /// ScoPacketType, which is sent on every change.
        /// </summary>
        private ushort scoPacketTypeBitMask;

        public ushort ScoPacketTypeBitMask
        {
            get { return scoPacketTypeBitMask; }
            set { SetProperty(ref scoPacketTypeBitMask, value); }
        }

        public void OnScoPacketTypeChanged()
        {
            // The enum is cast straight to the 16-bit mask, so its numeric value is exactly the
            // bits the board receives; no audio reconnect follows here.
            BluetoothDevice.NomadDevice.BtSetScoPacketMask(ChannelIndex, (ushort)ScoPacketType);
            _logTo.DebugFormat("ScoPacketType set to {0}", ScoPacketType);
        }

        /// <summary>
        /// Unlike OnScoPacketTypeChanged, this takes the mask from ScoPacketTypeBitMask rather than
        /// the enum.
        /// </summary>
        public void SetScoPacketType()
        {
            int ScoPacketTypeSet = 0;

            // The whole mask is sent as one ushort. When the stored mask is the plain six-bit mask
            // 63, 64512 is added to it, giving the default 64575 with its upper bits set.
            // The audio link is always reconnected afterwards so the mask is applied.
            if (63 == ScoPacketTypeBitMask)
            {
                ScoPacketTypeSet = 64512 + ScoPacketTypeBitMask;
                BluetoothDevice.NomadDevice.BtSetScoPacketMask(ChannelIndex, (ushort)ScoPacketTypeSet);
            }
            else
            {
                ScoPacketTypeSet = ScoPacketTypeBitMask;
                BluetoothDevice.NomadDevice.BtSetScoPacketMask(ChannelIndex, (ushort)ScoPacketTypeSet);
            }

            BluetoothDevice.NomadDevice.BtConnectAudio(ChannelIndex);
            _logTo.DebugFormat("ScoPacketType Bit Mask set to {0}", ScoPacketTypeSet);
        }

        /// <summary>
        /// The board's stream choice follows HardwareAudioInterface.IsBluetooth(); streamName only
        /// feeds the log, and the board's return value is not kept.
        /// </summary>
        public void SetAudioStream()
        {
            var streamName = "Analog";

            if (HardwareAudioInterface.IsBluetooth())
            {
                streamName = "Bluetooth";
            }

            _baseDevice.SelectAudioStream(ChannelIndex, HardwareAudioInterface.IsBluetooth());

            _logTo.DebugFormat("_baseDevice.SelectAudioStream {0}", streamName);

        }

        /// <summary>
        /// Acts on the channel index passed in, which need not equal this channel's ChannelIndex,
        /// and logs the board's result next to the stream name.
        /// </summary>
        public void SetAudioStream(int channelindex, bool isbluetooth)
        {
            var streamName = "Analog";

            if (isbluetooth)
            {
                streamName = "Bluetooth";
            }

            var result = _baseDevice.SelectAudioStream(channelindex, isbluetooth);

            _logTo.DebugFormat("_baseDevice.SelectAudioStream {0}, Result:{1}", streamName, result);
        }

        /// <summary>
        /// Uses the given index rather than ChannelIndex, so one channel object can connect audio
        /// on another channel of the same board.
        /// </summary>
        public void ConnectionAudio(int channelindex)
        {
            BluetoothDevice.NomadDevice.BtConnectAudio(channelindex);
        }

        /// <summary>
        /// Any exception from the board call is logged and swallowed, so callers never see a
        /// failure from here.
        /// </summary>
        public void DisconnectAudio(int channelindex)
        {
            try
            {
                _logTo.DebugFormat("Disconnect the audio for ChannelIndex: {0}", channelindex);
                BluetoothDevice.NomadDevice.BtDisconnectAudio(channelindex);
            }
            catch (Exception ex) { _logTo.Error("Error Disconnecting the audio", ex); }
        }

        private int _hfpVersion;
        public int HFPVersion
        {
            get => _hfpVersion;
            set
            {
                // Computed before the field is overwritten; it is the only thing that decides
                // whether the reconnect below runs.
                var shouldDisconnect = _hfpVersion != value;
                _hfpVersion = value;
                OnPropertyChanged();
                _logTo.DebugFormat("BluetoothHfpVersion set to {0}", (BluetoothHfpVersion)_hfpVersion);
                // Sent to the board on every assignment, even an unchanged one; only the reconnect
                // depends on the value having changed.
                _baseDevice.BtSetHfpVersion(ChannelIndex, (BluetoothHfpVersion)_hfpVersion);

                // _nomadBTModule is created in InitializeBT, so a changed version needs
                // InitializeBT to have run first. No reconnect happens while the link is
                // unavailable or just READY.
                if (shouldDisconnect && _nomadBTModule.BTDeviceState != BluetoothDeviceState.NOT_AVAILABLE && _nomadBTModule.BTDeviceState != BluetoothDeviceState.READY)
                {
                    // Runs on the setter's thread: Disconnect can block up to 2 s waiting for its
                    // event, then one more second passes before ConnectToLastDevice starts
                    // reconnecting.
                    Disconnect();
                    Thread.Sleep(TimeSpan.FromSeconds(1));
                    ConnectToLastDevice();
                }
            }
        }

        #region Member Variables

        // Maximum limit of lastStates kept in memory

        private const int MaxStateLimit = 20;

        /// <summary>
        /// Fixed pause between reconnect retries in ConnectToLastDevice; the retry lambda returns
        /// it for every attempt.
        /// </summary>
        private static readonly TimeSpan HardwareTimeout = TimeSpan.FromSeconds(5);
        /// <summary>
        /// Upper bound on release attempts in HangupThreadFunction.
        /// </summary>
        private static int MaxAttempts = 5;

        /// <summary>
        /// Manual-reset handles: a command method resets one and waits up to _boardResponseTimeout,
        /// and HandleBluetoothEventReceived sets it when the matching event arrives (Disconnected
        /// here, ScanModeSet for pairing, HfpStatusIndicators for status).
        /// </summary>
        private ManualResetEvent _btDisconnectEvent = new ManualResetEvent(false);
        private ManualResetEvent _btPairingEvent = new ManualResetEvent(false);
        private ManualResetEvent _btStatusEvent = new ManualResetEvent(false);
        /// <summary>
        /// Serialises PlaySourceFile so a start and a stop on this channel cannot interleave their
        /// board calls.
        /// </summary>
        object obj = new object();
        /// <summary>
        /// A message such as "/h events Extended" is read by SendMessage as an event-filter
        /// setting; group 1 captures the filter name.
        /// </summary>
        private Regex _btRegex = new Regex("^/h events (.*)");

        private string _name = string.Empty;
        /// <summary>
        /// Milliseconds that pairing, disconnect and status waits block before giving up and
        /// logging.
        /// </summary>
        private const int _boardResponseTimeout = 2000;
        private string _pin = string.Empty;

        /// <summary>
        /// Guards the check-and-start of HangUpThread so two callers cannot both start a hang-up
        /// thread.
        /// </summary>
        private object _bruteForceHangupProtection = new object();
        private readonly ILog _logTo;
        private readonly object _stateSync = new object();
        /// <summary>
        /// Receives every handled event type; OpenBTChannel and CloseBTChannel take the first one
        /// after their board call as the outcome.
        /// </summary>
        private readonly Subject<BluetoothEventTypes> _stateChanged = new Subject<BluetoothEventTypes>();
        /// <summary>
        /// Entry queue for board events; the constructor subscribes HandleBluetoothEventReceived to
        /// it on the thread pool.
        /// </summary>
        public Subject<BluetoothEventArgs> _bluetoothEventArgsSubject = new Subject<BluetoothEventArgs>();
        /// <summary>
        /// This channel's own board address, filled by reading it back from the board in
        /// InitializeBT or the BluetoothAddress setter.
        /// </summary>
        private byte[] _bluetoothAddressRaw;
        private BluetoothCodec _bluetoothCodec;
        private BluetoothEventFilter _bluetoothEventFilter;
        /// <summary>
        /// Both this and _baseDevice point at the same NomadDevice; the constructor rejects a null
        /// one.
        /// </summary>
        private Interfaces.IBluetooth _nomadBTAPI;
        private NomadBluetoothDevice _btDevice;
        private NomadBTModule _nomadBTModule;
        private NomadDevice _baseDevice;
        private readonly object _openCloseSync = new object();
        private LEDColor _ledColor;
        private int _inputLevel;
        private int _inputSampleSizeBits;
        private bool _isEnabled;
        private bool _isMdmEnabled;
        private bool _isToneDetectionEnabled;
        private byte[] _linkKeyRaw;
        private int _outputLevel;
        private int _outputSampleSizeBits;
        private byte[] _remoteBtAddressRaw;
        /// <summary>
        /// Last value reported by a ScanModeSet event. By the labels in
        /// HandleBluetoothEventReceived, the 2 bit marks connectable and the value 3 marks
        /// discoverable and connectable, which is what counts as pairing.
        /// </summary>
        private int _pairingState;
        private string _recordFilePath;
        private string _sourceFilePath;
        private bool isAudioGateway;
        #endregion

        #region Constructor
        /// <summary>
        /// Starts the channel in Bluetooth hands-free mode with PIN 0000 and default tone
        /// detection, wires the LED controller's events to open, close and interface selection, and
        /// starts consuming queued board events. Throws when the device's NomadDevice is null.
        /// </summary>
        public BluetoothChannelNomad(NomadBluetoothDevice bluetoothDevice, int channelIndex)
        {
            HardwareAudioInterface = AudioInterface.Bluetooth;
            IsAudioGateway = false;
            IsBusy = new Subject<bool>();
            AudioDevice = bluetoothDevice;
            _btDevice = bluetoothDevice;
            ChannelIndex = channelIndex;

            _lastStates = new LinkedList<KeyValuePair<DateTime, BluetoothEventTypes>>();
            // ChannelIndex is assigned just above, so the logger name carries the right channel
            // number; moving this earlier would name every logger with 0.
            _logTo = LogManager.GetLogger(string.Format("{0} {1}", GetType().Name, ChannelIndex));
            _nomadBTAPI = _btDevice.NomadDevice;
            _baseDevice = _btDevice.NomadDevice;

            if (_nomadBTAPI == null)
            {
                throw new Exception("HydraDevice/KrakenDevice = NomadDevice must implement IBluetooth");
            }

            // Only stored; OpenBTChannel passes it to the board and refuses to open while it is
            // empty.
            SetPIN("0000");

            ToneDetectionConfig = new ToneDetectionConfig
            {
                FrequencyHz = 400,
                DurationMs = 700,
                MinPowerdB = -30,
                MinRatio = 40
            };
            _logTo.InfoFormat("Channel {0} created.", ChannelIndex);

            // The controller's callback sets LEDColor, whose setter writes the color to the board
            // and keeps it only if the board accepts.
            ChannelController = new ChannelLEDController(this, i => LEDColor = (LEDColor)i);
            ChannelController.DisableBluetooth += CloseBTChannel;
            ChannelController.EnabledBluetooth += OpenBTChannel;
            // Narrowband and wideband requests share one handler, which decides from
            // HardwareAudioInterface and the Hydra licence.
            ChannelController.EnableNarrowband += SelectAnalogInterface;
            ChannelController.EnabledWideband += SelectAnalogInterface;
            // ObserveOn hands each event to the thread pool, one at a time and in order, so the
            // sleeps and waits inside the handler don't run on the thread that reported the event.
            _bluetoothEventArgsDisposable = _bluetoothEventArgsSubject.ObserveOn(ThreadPoolScheduler.Instance).Subscribe(HandleBluetoothEventReceived);
        }




        public bool IsAudioGateway { get => isAudioGateway; set => SetProperty(ref isAudioGateway, value); }

        /// <summary>
        /// Gets the BluetoothDevice
        /// </summary>
        public NomadBluetoothDevice BluetoothDevice { get => this._btDevice; set => SetProperty(ref _btDevice, value); }

        private ChannelLEDController channelController;
        /// <summary>
        /// Gets the ChannelController
        /// </summary>
        public ChannelLEDController ChannelController { get => channelController; set => SetProperty(ref channelController, value); }
        /// <summary>
        /// When ProcessBT.txt exists in the working directory, the answer comes from the shared
        /// pair history entry for this channel and unit serial number; otherwise from the address
        /// and link key held in memory. Both must be present and parse to non-empty byte arrays.
        /// </summary>
        public bool CanConnectToLastDevice
        {
            get
            {
                var path = "ProcessBT.txt";
                if (File.Exists(path))
                {
                    var bthistory = SharedCompnentInfo.Instance.BluetoothPairHistory.FirstOrDefault(x => x.ChannelIndex == this.ChannelIndex && x.SerialNumber == SharedCompnentInfo.Instance.SerialNumber);
                    // ConvertStringToByteArray throws on a non-hex stored string, so such an entry
                    // makes this getter throw rather than return false.
                    return bthistory != null && !string.IsNullOrEmpty(bthistory.LinkKeyRaw) && !string.IsNullOrEmpty(bthistory.RemoteBtAddress) && ConvertStringToByteArray(bthistory.RemoteBtAddress) != null && ConvertStringToByteArray(bthistory.RemoteBtAddress).Length > 0 && ConvertStringToByteArray(bthistory.LinkKeyRaw) != null && ConvertStringToByteArray(bthistory.LinkKeyRaw).Length > 0;
                }
                return RemoteBTAddressRaw != null && RemoteBTAddressRaw.Length > 0 && LinkKeyRaw != null && LinkKeyRaw.Length > 0;
            }
        }

        private string callingTelephoneNumber;
        public string CallingTelephoneNumber { get => callingTelephoneNumber; set => SetProperty(ref callingTelephoneNumber, value); }

        private bool isAudioConnected;

        public bool IsAudioConnected { get => isAudioConnected; set => SetProperty(ref isAudioConnected, value); }

        /// <summary>
        /// Logs on every assignment, including an unchanged one, showing the colon-separated text
        /// form.
        /// </summary>
        public byte[] RemoteBTAddressRaw { get => _remoteBtAddressRaw; set { SetProperty(ref _remoteBtAddressRaw, value); _logTo.InfoFormat("RemoteBTAddress set to: {0}", RemoteBTAddress); } }

        public byte[] LinkKeyRaw { get => _linkKeyRaw; set { SetProperty(ref _linkKeyRaw, value); _logTo.Info("LinkKey set."); } }


        public LEDColor LEDColor
        {
            get { return _ledColor; }
            set
            {
                // Skips the board call when the color is unchanged; the field moves only after the
                // board confirms, so a refused color leaves the old one recorded.
                if (_ledColor == value)
                {
                    return;
                }

                if (_baseDevice.SetLedColor(ChannelIndex, value))
                {
                    _ledColor = value;
                }
                else
                {
                    _logTo.ErrorFormat("Failed to set LED color to {0}", _ledColor);
                }
            }
        }

        private BluetoothEventFilter BluetoothEventFilter
        {
            get { return _bluetoothEventFilter; }
            set
            {
                // Every assignment is pushed to the board, even when the value is unchanged,
                // because the board call sits outside any change check.
                SetProperty(ref _bluetoothEventFilter, value);
                _baseDevice.BtSetEventFilter(ChannelIndex, _bluetoothEventFilter);
                _logTo.DebugFormat("Bluetooth Event Filter set to {0}", _bluetoothEventFilter);
            }
        }

        public string RemoteBTAddress
        {
            get
            {
                // Reverses the stored bytes for display; see ByteArrayToString for the format.
                return ByteArrayToString(_remoteBtAddressRaw);
            }

            set
            {
                // Null or empty input is ignored, so the raw address can't be cleared through this
                // setter.
                if (string.IsNullOrEmpty(value))
                    return;

                try
                {
                    // Accepts "12:34:56:78:9A:BC" or the 12-digit form without colons; a parse
                    // failure is logged and leaves RemoteBTAddressRaw unchanged.
                    RemoteBTAddressRaw = ConvertStringToByteArray(value);
                }
                catch (Exception ex)
                {
                    _logTo.Error("Remote BTAddress", ex);
                }
            }
        }

        public string LinkKey
        {
            get
            {
                return ByteArrayToString(_linkKeyRaw);
            }

            set
            {
                if (string.IsNullOrEmpty(value))
                    return;

                try
                {
                    // A 16-byte key only parses in colon form, because the unseparated path in
                    // ConvertStringToByteArray applies only to 12-character strings; a failure is
                    // logged at debug and the old key stays.
                    LinkKeyRaw = ConvertStringToByteArray(value);
                }
                catch (Exception ex)
                {
                    _logTo.Debug("Link Key", ex);
                }
            }
        }


        public AudioSampleRate SampleRate
        {
            get
            {
                // Read from the audio device on every access, not cached.
                return AudioDevice.GetSampleRateByChannelIndex(ChannelIndex);
            }
        }

        /// <summary>
        /// Disposing the subscription stops event handling, so events reported after this are
        /// queued but never handled.
        /// </summary>
        public void Dispose()
        {
            if (ChannelController != null)
            {
                ((IDisposable)ChannelController).Dispose();
            }
            _bluetoothEventArgsDisposable.Dispose();
        }

        public bool RunSteppingProtocol { get; set; }
        public event EventHandler<ChannelEventArgs> Overdrive;
        public event EventHandler<ChannelEventArgs> Overrun;
        public event EventHandler<ChannelEventArgs> Underrun;
        public event EventHandler<EventArgs> HangupToneDetected;

        private int channelIndex;
        /// <summary>
        /// Changing this after construction does not rename the logger, which kept the index given
        /// to the constructor.
        /// </summary>
        public int ChannelIndex
        {
            get => channelIndex;
            set => SetProperty(ref channelIndex, value);
        }

        public int InputLevel
        {
            get { return _inputLevel; }

            set
            {
                // Unchanged values skip the board. The value is cast to byte, so in the default
                // unchecked context 256 is sent as 0; the field changes only when the board
                // accepts.
                if (_inputLevel == value)
                    return;
                if (_baseDevice.SetInputLevel(ChannelIndex, (byte)value))
                {
                    SetProperty(ref _inputLevel, value);
                    _logTo.DebugFormat("Input level set to {0}.", value);
                }
                else
                {
                    _logTo.ErrorFormat("Failed to set Inputlevel to {0}.", value);
                }
            }
        }

        public int OutputLevel
        {
            get { return _outputLevel; }
            set
            {
                if (_outputLevel == value)
                    return;
                // Same rule as InputLevel: cast to byte, and stored only after the board confirms.
                if (_baseDevice.SetOutputLevel(ChannelIndex, (byte)value))
                {
                    SetProperty(ref _outputLevel, value);
                    _logTo.DebugFormat("Output level set to {0}.", _outputLevel);
                }
                else
                {
                    _logTo.ErrorFormat("Failed to set Outputlevel to {0}.", value);
                }
            }
        }

        public bool IsMDMEnabled
        {
            get { return _isMdmEnabled; }

            set
            {
                if (_isMdmEnabled == value)
                    return;
                // The mode is stored only if the board call succeeds; a failure leaves the
                // previous flag in place.
                if (_baseDevice.EnableMicrophoneDetectMode(ChannelIndex, value))
                {
                    SetProperty(ref _isMdmEnabled, value);
                    _logTo.InfoFormat("MicrophoneDetectMode {0}.", _isMdmEnabled ? "Enabled" : "Disabled");
                }
                else
                {
                    _logTo.ErrorFormat("Failed to set MicrophoneDetectMode to {0}", value);
                }
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetProperty(ref _isEnabled, value); }
        }

        private string displayName;
        public string DisplayName { get => displayName; set => SetProperty(ref displayName, value); }

        public string SourceFilePath
        {
            get { return _sourceFilePath; }
            set { SetProperty(ref _sourceFilePath, value); _logTo.InfoFormat("SourceFilePath set to {0}.", _sourceFilePath); }
        }
        public string RecordFilePath
        {
            get { return _recordFilePath; }
            set { SetProperty(ref _recordFilePath, value); _logTo.InfoFormat("RecordFilePath set to {0}", _recordFilePath); }
        }




        public bool HasVariableAudioInterface
        {
            // Always true; this channel can switch between analog and Bluetooth audio interfaces.
            get { return true; }
        }

        private AudioInterface hardwareAudioInterface;
        public AudioInterface HardwareAudioInterface
        {
            get { return hardwareAudioInterface; }
            set { SetProperty(ref hardwareAudioInterface, value); }
        }
        private IAudioCaptureBuffer captureBuffer;

        public IAudioCaptureBuffer CaptureBuffer
        {
            get { return captureBuffer; }
            private set { SetProperty(ref captureBuffer, value); }
        }

        public bool IsToneDetectionEnabled
        {
            get { return _isToneDetectionEnabled; }

            set
            {
                // Only stored and logged; this setter sends nothing to the board.
                SetProperty(ref _isToneDetectionEnabled, value);
                _logTo.InfoFormat("ToneDetection {0}.", _isToneDetectionEnabled ? "Enabled" : "Disabled");
            }
        }

        private ToneDetectionConfig toneDetectionConfig;

        public ToneDetectionConfig ToneDetectionConfig
        {
            get { return toneDetectionConfig; }
            private set { SetProperty(ref toneDetectionConfig, value); }
        }

        private IAudioDevice audioDevice;

        public IAudioDevice AudioDevice
        {
            get { return audioDevice; }
            private set { SetProperty(ref audioDevice, value); }
        }

        public void PlayDTMF(string dtmfString)
        {
            // Both the hardware connection and the controller's command readiness must hold;
            // otherwise nothing is sent and an error is logged.
            if (IsHardwareConnected && ChannelController.BtCommandsOk)
            {
                _logTo.InfoFormat("Playing DTMF tones {0}", dtmfString);
                // Each character goes to the board as a separate tone, in string order; an empty
                // string sends nothing.
                foreach (char c in dtmfString)
                {
                    _baseDevice.BtSendDtmfTone(ChannelIndex, c);
                }
            }
            else
            {
                _logTo.ErrorFormat("Unable to play DTMF tones {0}!  BluetoothChannel is not initialized!", dtmfString);
            }
        }

        public void SetPower(bool enable)
        {
            _logTo.InfoFormat("Enable the Ports, Channel : {0}", ChannelIndex);
            // The board's result is only logged; callers get no indication of failure.
            var powerStatus = _baseDevice.SetPortPower(ChannelIndex, enable);
            _logTo.InfoFormat("Result : {0}, Channel : {1}", powerStatus, ChannelIndex);
        }


        public void PlaySourceFile(bool enable)
        {
            lock (obj)
            {
                if (enable)
                {
                    // Level range for stepping: 70–255 by default, narrowed to 1–16 on an analog
                    // or Bluetooth interface.
                    int maxValue = 255;
                    int minValue = 70;

                    if (HardwareAudioInterface == AudioInterface.Analog || HardwareAudioInterface == AudioInterface.Bluetooth)
                    {
                        maxValue = 16;
                        minValue = 1;
                    }

                    // Stepping on output channels 2 and 3 raises OutputLevel by one per start and
                    // wraps at the top: on a 1–16 interface a level of 16 is set to 1, then
                    // incremented to 2; a level of 5 becomes 6. Each change goes through the
                    // OutputLevel setter to the board.
                    if (RunSteppingProtocol)
                    {
                        if ((ChannelIndex == 2) || (ChannelIndex == 3))
                        {
                            if (OutputLevel >= maxValue)
                            {
                                OutputLevel = minValue;
                            }

                            OutputLevel += 1;
                        }
                    }

                    // SourceFilePath must be set before enabling, since the trimmed path is what
                    // gets preloaded.
                    var trimmedSourceFilePath = _sourceFilePath.Trim();

                    if (_baseDevice.PreLoadSourceFile(ChannelIndex, trimmedSourceFilePath, -1))
                    {
                        _logTo.Debug("Preloading of source file completed successfully.");

                        // Output starts only after a successful preload; a failed preload logs and
                        // leaves output stopped.
                        _baseDevice.StartOutput(ChannelIndex);

                        _logTo.Info("Sourcing started.");
                    }
                    else
                    {
                        _logTo.ErrorFormat("Preloading of {0} file failed!", SourceFilePath);
                    }
                }
                else
                {
                    // Disabling stops and discards any queued output rather than letting it drain.
                    _baseDevice.StopAndFlushOutput(ChannelIndex);

                    _logTo.Info("Sourcing stopped.");
                }
            }
        }

        public void Record(bool enable)
        {
            if (enable)
            {
                // The recording file uses the device's current sample rate for this channel, read
                // at start time.
                var sampleRate = _btDevice.GetNomadSampleRateByChannelIndex(ChannelIndex);
                int maxValue = 255;
                int minValue = 70;

                if (HardwareAudioInterface == AudioInterface.Analog || HardwareAudioInterface == AudioInterface.Bluetooth)
                {
                    maxValue = 16;
                    minValue = 1;
                }

                // Same stepping as PlaySourceFile, applied to InputLevel on input channels 0 and
                // 1: with range 70–255, a level of 255 becomes 70 then 71.
                if (RunSteppingProtocol)
                {
                    if ((ChannelIndex == 0) || (ChannelIndex == 1))
                    {
                        if (InputLevel >= maxValue)
                        {
                            InputLevel = minValue;
                        }

                        InputLevel += 1;
                    }
                }

                // Recording starts only if the file was created; otherwise only an error is
                // logged.
                if (_baseDevice.CreateRecordingFile(ChannelIndex, RecordFilePath, sampleRate, true))
                {
                    _logTo.DebugFormat("Recording file {0} created @ {1}", RecordFilePath, sampleRate);

                    _baseDevice.StartRecording(ChannelIndex);

                    _logTo.Info("Recording started.");
                }
                else
                {
                    _logTo.Error("Failed to create recording file.");
                }
            }
            else
            {
                _baseDevice.StopRecording(ChannelIndex);

                _logTo.InfoFormat("Recording stopped on {0}", RecordFilePath);
            }
        }



        /// <summary>
        /// Does nothing; setup happens in the constructor and InitializeBT.
        /// </summary>
        public void Initialize()
        {
        }

        public void Stop()
        {
            // Stops and discards queued output, the same board call PlaySourceFile(false) makes,
            // without taking its lock.
            _baseDevice.StopAndFlushOutput(ChannelIndex);
            _logTo.Info("Output stopped and flushed");
        }

        public double GetWidebandRatio()
        {
            _logTo.Debug("WidebandRatio:" + ChannelIndex);
            return _baseDevice.GetWidebandRatio(ChannelIndex);
        }

        /// <summary>
        /// Reads the hex form of the address last read back from the board.
        /// </summary>
        public string BluetoothAddress
        {
            get { return ByteArrayToString(_bluetoothAddressRaw); }
            set
            {
                // The parsed address is written to the board and, only if accepted, read back into
                // the field, so the stored value is what the board reports rather than the input;
                // no PropertyChanged is raised.
                var address = ConvertStringToByteArray(value);
                if (BluetoothDevice.NomadDevice.SetBluetoothAddress(ChannelIndex, address))
                {
                    BluetoothDevice.NomadDevice.ReadBluetoothAddress(ChannelIndex, out address);
                    _bluetoothAddressRaw = address;
                }
            }
        }

        public byte[] BluetoothAddressRaw
        {
            get { return _bluetoothAddressRaw; }
            set
            {
                // Arrays shorter than six bytes are ignored and the old address stays.
                if (value.Length < 6)
                    return;

                SetProperty(ref _bluetoothAddressRaw, value);
            }
        }

        #endregion Member Variables

        #region IBluetoothChannel
        public event EventHandler<GenericEventArgs<string>> MessageFromChannel;
        public event EventHandler<GenericEventArgs<string>> MessageToChannel;

        public int InputSampleSizeBits
        {
            get { return _inputSampleSizeBits; }
            set
            {
                // Only a change reaches the board; the bit count is cast to byte when sent.
                if (_inputSampleSizeBits != value)
                {
                    SetProperty(ref _inputSampleSizeBits, value);
                    _baseDevice.BtSetInputSampleBits(ChannelIndex, (byte)_inputSampleSizeBits);
                    _logTo.DebugFormat("Input Sample Bits set to {0}.", _inputSampleSizeBits);
                }
            }
        }

        public int OutputSampleSizeBits
        {
            get { return _outputSampleSizeBits; }
            set
            {
                // Same change-only rule as InputSampleSizeBits, sent to the output side.
                if (_outputSampleSizeBits != value)
                {
                    SetProperty(ref _outputSampleSizeBits, value);

                    _outputSampleSizeBits = value;
                    _baseDevice.BtSetOutputSampleBits(ChannelIndex, (byte)_outputSampleSizeBits);
                    _logTo.DebugFormat("Output Sample Bits set to {0}.", _outputSampleSizeBits);
                }
            }
        }

        private IBluetoothModule bluetoothModule;
        public IBluetoothModule BluetoothModule
        {
            get { return bluetoothModule; }
            set { SetProperty(ref bluetoothModule, value); }
        }

        /// <summary>
        /// Must run before OpenBTChannel, hang-up, HFP version changes and the event cases that
        /// dereference _nomadBTModule or BluetoothModule. Throws when the board address can't be
        /// read.
        /// </summary>
        public void InitializeBT()
        {
            if (!_baseDevice.ReadBluetoothAddress(ChannelIndex, out _bluetoothAddressRaw))
                throw new Exception("Failed to read BT Address");

            _nomadBTModule = new NomadBTModule(this);

            // Names the module after the unit serial and the one-based channel: serial 1234 on
            // index 0 gives "1234-CH1".
            _nomadBTModule.SetName(string.Format("{0}-CH{1}", _btDevice.SerialNumber, ChannelIndex + 1));

            BluetoothModule = _nomadBTModule;
        }

        public void StopBT()
        {
            Stop();
        }

        public bool SendCommand(string command)
        {
            // Logs a warning and reports success without sending anything to the board.
            _logTo.WarnFormat("SendCommand({0})", command);
            return true;
        }

        private bool canAcceptCommands;
        internal bool CanAcceptCommands { get => canAcceptCommands; set => SetProperty(ref canAcceptCommands, value); }

        public bool CanAcceptCommand()
        {
            // Reports the internally set flag; nothing here sets it.
            return CanAcceptCommands;
        }

        /// <summary>
        /// No-op; state reaches the controller and module through SetBTDeviceState instead.
        /// </summary>
        public void UpdateBluetoothState(BluetoothDeviceState newState)
        {
        }

        /// <summary>Raises the <see cref="MessageToChannel"/> event.</summary>
        /// <param name="message">The Message</param>
        private void RaiseMessageToChannel(string message)
        {
            // Copying is not done, so a handler detaching between the null check and the call is
            // not guarded against here; raised on the caller's thread.
            if (MessageToChannel != null)
            {
                MessageToChannel(this, new GenericEventArgs<string>(message));
            }
        }

        /// <summary>Raises the <see cref="MessageFromChannel"/> event.</summary>
        /// <param name="message">The Message</param>
        private void RaiseMessageFromChannel(string message)
        {
            if (MessageFromChannel != null)
            {
                MessageFromChannel(this, new GenericEventArgs<string>(message));
            }
        }

        public void StartPairing()
        {
            if (IsHardwareConnected && ChannelController.BtCommandsOk)
            {
                // Unpairs first so the channel starts pairing without a stored partner.
                _baseDevice.BtUnpair(ChannelIndex);
                _logTo.Debug("StartPairing");
                _logTo.Debug("PairingEvent Reset.");
                // Reset before the scan-mode command so only the ScanModeSet event caused by this
                // command can release the wait, not an older one.
                _btPairingEvent.Reset();

                _baseDevice.BtSetScanMode(ChannelIndex, true, true);

                _logTo.Debug("PairingEvent WaitOne...");
                // A timeout only logs; StartPairing returns normally either way, and the event may
                // still arrive later.
                if (!_btPairingEvent.WaitOne(_boardResponseTimeout))
                {
                    _logTo.Error("Failed to receive Pairing Event!");
                }
            }
            else
            {
                _logTo.Error("Unable to start pairing!  BluetoothChannel is uninitialized!");
            }
        }

        public void StopPairing()
        {
            // Acts only when the last reported scan mode had the 2 bit set (values 2 or 3);
            // otherwise the else branch logs and nothing is sent.
            if (IsHardwareConnected && ChannelController.BtCommandsOk && ((_pairingState & 2) == 2))
            {
                _logTo.DebugFormat("StopPairing");
                _logTo.Debug("PairingEvent Reset.");
                _btPairingEvent.Reset();

                // Turns off both discoverable and connectable, which the board answers with a
                // ScanModeSet event.
                _baseDevice.BtSetScanMode(ChannelIndex, false, false);

                _logTo.Debug("PairingEvent WaitOne...");
                if (!_btPairingEvent.WaitOne(_boardResponseTimeout))
                {
                    _logTo.Error("Failed to receive Pairing Event!");
                }
            }
            else
            {
                _logTo.Error("Unable to stop pairing!  BluetoothChannel is uninitialized!");
            }
        }

        public void SetName(string name)
        {
            // Stored only; OpenBTChannel passes it to the board and refuses to open while it is
            // empty.
            if (_name != name)
            {
                _name = name;
                _logTo.DebugFormat("SetName {0}", _name);
            }
        }

        public void SetPIN(string pin)
        {
            // The PIN itself is never logged, only the fact that it changed.
            if (_pin != pin)
            {
                _pin = pin;
                _logTo.Debug("SetPIN");
            }
        }

        public void RequestHFPState()
        {
            // Only logs a warning; nothing is requested from the board.
            _logTo.Warn("RequestHFPState");
        }

        public void RequestSettings()
        {
            _logTo.Warn("RequestSettings");
        }

        public void ParseMessage(string message)
        {
            // Only logs the message; no parsing happens here.
            _logTo.WarnFormat("ParseMessage( {0} )", message);
        }

        public void SendMessage(string message)
        {
            // Matching messages become a filter change; anything else is forwarded to the board as
            // a raw HFP command string.
            var btResult = _btRegex.Match(message);

            if (btResult.Success)
            {
                try
                {
                    // Parsing ignores case, so "/h events extended" selects
                    // BluetoothEventFilter.Extended; an unknown name throws here and is silently
                    // ignored, leaving the filter unchanged.
                    BluetoothEventFilter = (BluetoothEventFilter)Enum.Parse(typeof(BluetoothEventFilter), btResult.Groups[1].Value, true);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                _baseDevice.BtSendHfpCommandString(ChannelIndex, message);
            }
        }

        public void SetPairAddress()
        {
            // Sends the in-memory address and key, never the pair history, and only when
            // CanConnectToLastDevice allows it.
            if (CanConnectToLastDevice)
            {
                _logTo.DebugFormat("Pair Address: {0}", RemoteBTAddress);
                _logTo.Debug("Link Key    : <hidden>");

                _baseDevice.BtSetPairAddress(ChannelIndex, RemoteBTAddressRaw, LinkKeyRaw);
            }
        }

        /// <summary>
        /// Starts a reconnect and returns at once; the outcome is only logged. With ProcessBT.txt
        /// present, the pairing is loaded from history and the reconnect starts without checking
        /// hardware or state. Otherwise it needs a connected board, ready commands and call-control
        /// state NOT_READY, and uses the in-memory pairing.
        /// </summary>
        public void ConnectToLastDevice()
        {
            var path = "ProcessBT.txt";
            if (File.Exists(path))
            {
                ConnectToPairedDevice();
                _logTo.InfoFormat("Attempting to connect to paired device");
                // The backoff function ignores the attempt number, so every retry waits the same
                // HardwareTimeout of 5 s; each retry resubscribes and sends a fresh connect.
                ConnectToLastDevice2()
                  .RetryWithBackoffStrategy(4, _ => HardwareTimeout)
                  .Subscribe(
                     b => _logTo.Debug("Reconnected"),
                     exception => _logTo.Warn("Failed to reconnect"));
            }
            else
            {
                _logTo.Info("Channel {0} " + ChannelIndex);
                _logTo.Info("IsHardwareConnected " + IsHardwareConnected);
                _logTo.Info("ChannelController.BtCommandOk:" + ChannelController.BtCommandsOk);
                // BluetoothModule is dereferenced here, so this branch needs InitializeBT to have
                // run.
                _logTo.Info($"BluetoothModule.CCDeviceState:{BluetoothModule.CCDeviceState}");
                _logTo.Debug("PairAddress: {0}" + RemoteBTAddress);
                _logTo.Debug("LinkKey    : <hidden>");
                _logTo.Info("LinkKeyRaw: {0} " + LinkKeyRaw);
                _logTo.Info("BluetoothModule.BTDeviceState : {0}" + BluetoothModule.BTDeviceState);
                _logTo.Info("CanConnectToLastDevice: {0}" + CanConnectToLastDevice);

                if (IsHardwareConnected && ChannelController.BtCommandsOk && BluetoothModule.CCDeviceState == CallControlDeviceState.NOT_READY)
                {
                    SetPairAddress();
                    ConnectToLastDevice2()
                        .RetryWithBackoffStrategy(4, _ => HardwareTimeout)
                        .Subscribe(
                           b => _logTo.Debug("Reconnected"),
                           exception => _logTo.Warn("Failed to reconnect"));
                }
                else
                {
                    _logTo.Error("Unable to connect to last device!  BluetoothChannel is uninitialized!");
                }
            }
        }

        /// <summary>
        /// Cold observable: each subscription, including each retry, schedules its own connect,
        /// waits 3 s, then emits true and completes if call-control state is READY, or errors
        /// otherwise. Pass a scheduler to control where the wait runs; the default is the task
        /// pool.
        /// </summary>
        public IObservable<bool> ConnectToLastDevice2(IScheduler scheduler = null)
        {
            if (scheduler == null)
            {
                scheduler = TaskPoolScheduler.Default;
            }

            return Observable.Create<bool>(observer =>
                                       {
                                           var cancel = new CancellationDisposable();

                                           scheduler.Schedule(() =>
                                       {
                                           _logTo.InfoFormat("Attempting to connect to paired device");
                                           _baseDevice.BtConnectWithPair(ChannelIndex);
                                           // The board's connect call doesn't report the outcome;
                                           // the fixed 3 s wait gives the call-control state time
                                           // to change before it is checked.
                                           Thread.Sleep(TimeSpan.FromSeconds(3));
                                           if (BluetoothModule.CCDeviceState != CallControlDeviceState.READY)
                                           {
                                               observer.OnError(new Exception());
                                               return;
                                           }

                                           observer.OnNext(true);
                                           observer.OnCompleted();
                                       });

                                           return cancel;
                                       });
        }

        public void ConnectToPairedDevice()
        {
            // Looks up the history entry matching both this channel and the unit serial; with no
            // match nothing is sent.
            if (SharedCompnentInfo.Instance.BluetoothPairHistory.Any())
            {
                var channel_bthistory = SharedCompnentInfo.Instance.BluetoothPairHistory.FirstOrDefault(x => x.ChannelIndex == this.ChannelIndex && x.SerialNumber == SharedCompnentInfo.Instance.SerialNumber);
                if (channel_bthistory == null)
                    return;
                var linkKey = ConvertStringToByteArray(channel_bthistory.LinkKeyRaw);
                var remoteBtAddress = ConvertStringToByteArray(channel_bthistory.RemoteBtAddress);
                // Writes the stored pairing only to the board; RemoteBTAddressRaw and LinkKeyRaw
                // in memory are not updated.
                _baseDevice.BtSetPairAddress(ChannelIndex, remoteBtAddress, linkKey);
            }
        }

        public void Disconnect()
        {
            // Skipped when the link is unavailable, pairing or merely READY, so a disconnect is
            // only sent while a device is connected or in a call.
            if (IsHardwareConnected && ChannelController.BluetoothDeviceState != BluetoothDeviceState.NOT_AVAILABLE
                && ChannelController.BluetoothDeviceState != BluetoothDeviceState.PAIRING && ChannelController.BluetoothDeviceState != BluetoothDeviceState.READY)
            {
                _logTo.InfoFormat("Disconnect");
                _baseDevice.BtDisconnect(ChannelIndex);
                _logTo.Debug("DisconnectEvent Reset.");
                _btDisconnectEvent.Reset();

                _logTo.Debug("DisconnectEvent WaitOne...");
                // A timeout only logs a warning; callers such as the HFPVersion setter carry on
                // regardless.
                if (!_btDisconnectEvent.WaitOne(_boardResponseTimeout))
                {
                    _logTo.Warn("Failed to receive Disconnect Event!");
                }
            }
        }

        public void TransferCall()
        {
            // Only logs; no transfer command is sent.
            _logTo.InfoFormat("TransferCall");
        }

        private bool IsHardwareConnected
        {
            get
            {
                // Reads the device's flag on every access, so it follows the hardware rather than
                // a cached value.
                return _btDevice.IsHardwareConnected;
            }
        }

        public void PowerOn()
        {
            // Only logs; the board's port power is handled by SetPower.
            _logTo.DebugFormat("PowerOn");
        }

        public void PowerOff()
        {
            _logTo.DebugFormat("PowerOff");
        }

        public void Reset()
        {
            // CloseBTChannel leaves the state at BluetoothClosing until the Closed event arrives,
            // and OpenBTChannel accepts BluetoothClosing, so the open here proceeds without
            // waiting for the close to finish.
            CloseBTChannel();
            OpenBTChannel();
        }

        /// <summary>
        /// Newest entry first, capped at MaxStateLimit; filled by AddToStack under _stateSync.
        /// </summary>
        private readonly LinkedList<KeyValuePair<DateTime, BluetoothEventTypes>> _lastStates;

        /// <summary>
        /// Runs on HangUpThread. Repeats the release until NeedsHungUp reports no more calls, at
        /// most MaxAttempts times; each try waits up to 2 s for an HfpStatusIndicators event, and a
        /// timeout simply moves on to the next try.
        /// </summary>
        public void HangupThreadFunction()
        {
            if (IsHardwareConnected && ChannelController.BtCommandsOk && _nomadBTModule.NeedsHungUp() && _btDevice.IsHardwareConnected)
            {
                _logTo.DebugFormat("Hanging up.");

                int attempts = 0;
                while (attempts++ < MaxAttempts)
                {
                    _logTo.DebugFormat("Attempting to end call...");
                    _logTo.Debug("StatusEvent Reset.");
                    // Reset before the release so only a status event that follows this attempt
                    // can end the wait.
                    _btStatusEvent.Reset();

                    RaiseMessageToChannel("DO HANGUP");
                    _baseDevice.BtReleaseCall(ChannelIndex);
                    // Raised as soon as the board call returns, before any status event confirms
                    // the call actually ended.
                    RaiseMessageFromChannel("DO HANGUP OK");

                    _logTo.Debug("StatusEvent WaitOne");
                    if (_btStatusEvent.WaitOne(_boardResponseTimeout))
                    {
                        // A status event arrived, but NeedsHungUp is checked again because a held
                        // or second call may still be active, which triggers another release.
                        if (_nomadBTModule.NeedsHungUp())
                        {
                            _logTo.Info("Call ended but still have active calls");
                            continue;
                        }
                        else
                        {
                            _logTo.Info("Active calls ended");
                            break;
                        }
                    }
                    else
                    {
                        _logTo.Error("Failed to receive Status Event!");
                    }
                }

                if (attempts >= MaxAttempts)
                {
                    _logTo.Error("Failed to end active calls");
                }
            }
            else
            {
                _logTo.Debug("No active calls to hang up.");
            }
        }

        private System.Threading.Thread HangUpThread;

        /// <summary>
        /// Returns immediately; the work runs on a separate thread, and a call made while that
        /// thread is alive is dropped rather than queued.
        /// </summary>
        public void Hangup()
        {
            lock (_bruteForceHangupProtection)
            {
                if (HangUpThread != null && HangUpThread.IsAlive) // Operation takes too long, only execute if current operation is complete
                    return;

                HangUpThread = new Thread(HangupThreadFunction);
                HangUpThread.Start();
            }
        }
        /// <summary>
        /// Redials last number
        /// </summary>
        public void Redial()
        {
            // Both checks must pass; otherwise nothing is sent and an error is logged.
            if (IsHardwareConnected && ChannelController.BtCommandsOk)
            {
                _logTo.DebugFormat("Redial");
                _baseDevice.BtRedailLastCalledNumber(ChannelIndex);
            }
            else
            {
                _logTo.Error("Unable to redial!  BluetoothChannel is uninitialized!");
            }
        }
        /// <summary>
        /// Answers call
        /// </summary>
        public void AnswerIncomingCall()
        {
            if (IsHardwareConnected && ChannelController.BtCommandsOk)
            {
                _logTo.DebugFormat("AnswerIncomingCall");
                // The message events wrap the board call, and the "OK" echo is raised without
                // checking any result.
                RaiseMessageToChannel("DO ANSWER");
                _baseDevice.BtAnswerCall(ChannelIndex);
                RaiseMessageFromChannel(string.Format("{0} OK", "DO ANSWER"));
            }
            else
            {
                _logTo.Error("Unable to answer incoming call!  BluetoothChannel is uninitialized!");
            }
        }
        /// <summary>
        /// Reject incoming call
        /// </summary>
        public void RejectIncomingCall()
        {
            if (IsHardwareConnected && ChannelController.BtCommandsOk)
            {
                _logTo.DebugFormat("RejectIncomingCall");
                // Rejection uses the same release command as hang-up, but with no retry loop or
                // status wait.
                _baseDevice.BtReleaseCall(ChannelIndex);
            }
            else
            {
                _logTo.Error("Unable to reject incoming call!  BluetoothChannel is uninitialized!");
            }
        }
        /// <summary>
        /// Dials the number using required parameters
        /// </summary>
        /// <param name="numberToDial">Number to be dialed</param>
        [Time]
        public void Dial(string numberToDial)
        {
            if (IsHardwareConnected && ChannelController.BtCommandsOk)
            {
                // The board call comes first, then the request and "OK" echo messages; the echo
                // does not depend on the board's result.
                _baseDevice.BtPlaceCall(ChannelIndex, numberToDial);
                RaiseMessageToChannel("DO CALL NUMBER " + numberToDial);
                RaiseMessageFromChannel("DO CALL NUMBER  OK");
            }
            else
            {
                _logTo.ErrorFormat("Unable to dial {0}!  BluetoothChannel is uninitialized!", numberToDial);
            }
        }
        /// <summary>
        /// Reverses a copy, so the caller's array is untouched, and joins uppercase hex pairs with
        /// colons: {0x56, 0x34, 0x12} gives "12:34:56". Null or an empty array gives an empty
        /// string.
        /// </summary>
        public string ByteArrayToString(byte[] data)
        {
            if (data == null)
                return string.Empty;

            try
            {
                var linkKeyTemp = (byte[])data.Clone();
                Array.Reverse(linkKeyTemp);
                return BitConverter.ToString(linkKeyTemp).Replace("-", ":");
            }
            catch (Exception ex)
            {
                _logTo.Debug(ex.ToString());
                return string.Empty;
            }
        }
        /// <summary>
        /// Inverse of ByteArrayToString: "12:34:56:78:9A:BC" and the colon-free "123456789ABC" both
        /// give {0xBC, 0x9A, 0x78, 0x56, 0x34, 0x12}. Strings of other lengths are split only on
        /// colons, so any part that isn't hex makes Convert.ToByte throw; null input throws at
        /// Split.
        /// </summary>
        public byte[] ConvertStringToByteArray(string byteArrayAsString)
        {
            var e = byteArrayAsString.Split(':');
            // The 12-character unseparated form is used only when splitting on ':' did not already
            // give six parts.
            if (e.Length != 6 && byteArrayAsString.Length == 12)
            {
                List<string> al = new List<string>();
                for (var i = 0; i < byteArrayAsString.Length; i = i + 2)
                {
                    al.Add(byteArrayAsString.Substring(i, 2));
                }

                e = al.ToArray();
            }

            var numberChars = e.Length;
            var bytes = new byte[numberChars];
            for (var i = 0; i < numberChars; i++)
                bytes[i] = Convert.ToByte(e[i], 16);

            // Reversal makes the stored byte order the opposite of the text order, matching
            // ByteArrayToString so the two round-trip.
            Array.Reverse(bytes);
            return bytes;
        }

        #endregion

        private void SendNomadBTMessageToApp(BluetoothEventArgs e, string[] message)
        {
            // Each message carries a fresh header from the module together with the raw event and
            // the readable summary lines.
            _nomadBTModule.SendMessageToApp(new NomadBTMessage(_nomadBTModule.GetMessageHeader(), e, message));
        }

        #region Private Methods

        private void AddToStack(BluetoothEventTypes state)
        {
            // The lock covers only the list; OnNext runs outside it so subscribers such as
            // OpenBTChannel's handler never run while holding _stateSync.
            lock (_stateSync)
            {
                _lastStates.AddFirst(new KeyValuePair<DateTime, BluetoothEventTypes>(SharedCompnentInfo.Instance.NomadDateTimeUtc, state));
                // Trims from the oldest end: adding a 21st entry drops the earliest one, keeping
                // 20.
                if (_lastStates.Count > MaxStateLimit)
                    _lastStates.RemoveLast();
            }
            _stateChanged.OnNext(state);
        }
        #endregion PrivateMethods

        public void BluetoothEventReceived(BluetoothEventArgs e)
        {
            // Returns at once; the event is handled later on the thread pool by
            // HandleBluetoothEventReceived.
            _bluetoothEventArgsSubject.OnNext(e);
        }
        private readonly IDisposable _bluetoothEventArgsDisposable;
        /// <summary>
        /// AddToStack runs first, so open and close subscribers see the event type before the
        /// switch below changes state. The collected lines in a are sent to the app for every event
        /// and also appended to the debug log, except for link-key notifications.
        /// </summary>
        public void HandleBluetoothEventReceived(BluetoothEventArgs e)
        {
            AddToStack(e.Type);

            var a = new List<string>();
            var value = string.IsNullOrEmpty(e.Value.ToString()) ? string.Empty : string.Format(" Value:{0}", e.Value.ToString());
            // Data from a link-key notification is never put into the log text, so the key itself
            // stays out of the debug log.
            var data = e.Data == null || e.Data.Length == 0 || e.Type == BluetoothEventTypes.LinkKeyNotification ? string.Empty : string.Format(" Data:{0}", ByteArrayToString(e.Data));
            var message = string.IsNullOrEmpty(e.Message) ? string.Empty : string.Format(" Message:{0}", e.Message);

            switch (e.Type)
            {
                // Any board failure closes the channel, which CloseBTChannel only does while it is
                // open and commands are OK.
                case BluetoothEventTypes.Failure: _logTo.ErrorFormat("BTFailure:{0}", e.Message); CloseBTChannel(); break;
                case BluetoothEventTypes.Paired:
                    {
                        SetBTDeviceState(BluetoothDeviceState.CONNECTED);

                        // Blocks this handler thread for half a second before reading the address,
                        // delaying all later queued events by the same amount.
                        Thread.Sleep(500);

                        var paired_raw = new byte[6];
                        // Copies the first six bytes of Data as the remote address.
                        if (e.Data != null) Array.Copy(e.Data, paired_raw, 6);
                        RemoteBTAddressRaw = paired_raw;

                        _nomadBTModule.RemoteDevice.DeviceID = RemoteBTAddress;
                        a.Add(RemoteBTAddress);

                        // When the last scan mode lacked the 2 bit, the board is set to not
                        // discoverable but connectable, so the paired device can reach the channel
                        // again.
                        if ((_pairingState & 2) != 2)
                        {
                            _logTo.Info("Configuring channel to be connectable");
                            _baseDevice.BtSetScanMode(ChannelIndex, false, true);
                        }

                        break;
                    }
                case BluetoothEventTypes.Connected: SetBTDeviceState(BluetoothDeviceState.READY); break;
                case BluetoothEventTypes.Disconnected:
                    _logTo.Debug("DisconnectEvent Set!");
                    // Wakes a Disconnect call waiting on this handle; the state returns to READY,
                    // not NOT_AVAILABLE.
                    _btDisconnectEvent.Set();
                    SetBTDeviceState(BluetoothDeviceState.READY);
                    break;
                case BluetoothEventTypes.LinkKeyNotification:
                    {
                        if (e.Data != null)
                        {
                            try
                            {
                                // Data holds the six-byte address followed by the 16-byte key, so
                                // at least 22 bytes are needed; shorter data throws inside the try
                                // and is only logged.
                                var pairedAddress_raw = new byte[6];
                                Array.Copy(e.Data, pairedAddress_raw, 6);

                                var linkKey_raw = new byte[16];
                                Array.Copy(e.Data, 6, linkKey_raw, 0, 16);

                                RemoteBTAddressRaw = pairedAddress_raw;
                                LinkKeyRaw = linkKey_raw;

                                _nomadBTModule.RemoteDevice.DeviceID = RemoteBTAddress;
                                _nomadBTModule.RemoteDevice.LinkKey = LinkKey;

                                a.Add(string.Format("BTADDR= {0}, LINKKEY= {1}", RemoteBTAddress, LinkKey));

                                // Persists the new address and key into the shared history entry
                                // for this channel and serial, which CanConnectToLastDevice and
                                // ConnectToPairedDevice read.
                                UpdatePairHistory();
                            }
                            catch (Exception)
                            {
                                _logTo.Error("Failed to parse paired Bluetooth address and link key.");
                            }
                        }

                        break;
                    }
                case BluetoothEventTypes.CodecSelected:
                    {
                        try
                        {
                            // The reported value is cast straight to the codec enum; the catch
                            // logs if the conversion throws.
                            _bluetoothCodec = (BluetoothCodec)e.Value;
                            _logTo.DebugFormat("CodecSelected: {0}", _bluetoothCodec);
                            a.Add(_bluetoothCodec.ToString());
                        }
                        catch (Exception)
                        {
                            _logTo.Error("Invalid Codec Selected from mobile device!");
                        }

                        break;
                    }
                case BluetoothEventTypes.AudioConnected: _logTo.Debug("Audio Connected"); IsAudioConnected = true; break;
                case BluetoothEventTypes.AudioDisconnected: _logTo.Debug("Audio Disconnected"); IsAudioConnected = false; break;
                case BluetoothEventTypes.AudioConnectFailed: _logTo.Debug("Audio Connect Failed"); break;
                case BluetoothEventTypes.HfpConnectionEstablished:
                    {
                        // These requests are sent only in hands-free role; the name and
                        // subscriber-number replies are handled by their own cases below.
                        if (!IsAudioGateway)
                        {
                            _baseDevice.BtSetHfpResponseFilter(ChannelIndex, BluetoothResponseFilter.All);
                            _baseDevice.BtGetRemoteName(ChannelIndex);
                            _baseDevice.BtGetSubscriberNumber(ChannelIndex);
                            _baseDevice.BtGetNetworkOperator(ChannelIndex);
                        }
                        break;
                    }
                case BluetoothEventTypes.HfpStatusIndicators:
                    {
                        // Data is read positionally and needs at least seven bytes: service, call,
                        // call setup, held calls, signal strength, roaming and battery level.
                        if (e.Data != null)
                        {
                            _nomadBTModule.RemoteDevice.HasService = e.Data[0] == 1;
                            a.Add(_nomadBTModule.RemoteDevice.HasService ? "Has Service" : "No Service");
                            var calls_in_progress = e.Data[1] == 1;
                            a.Add(calls_in_progress ? "Call(s) in progress" : "No call in progress");

                            switch (e.Data[2])
                            {
                                case 0: a.Add("Not in call setup"); break;
                                case 1: a.Add("Incoming call process ongoing"); break;
                                case 2: a.Add("Outgoing call set up is ongoing"); break;
                                case 3: a.Add("Remote party being alerted in an outgoing call"); break;
                            }

                            switch (e.Data[3])
                            {
                                case 0: a.Add("No calls held"); break;
                                case 1: a.Add("Call is placed on hold or active/held calls swapped"); break;
                                case 2: a.Add("Call on hold, no active call"); break;
                            }

                            // With no call in progress, call setup decides the state: 0 gives
                            // CONNECTED, 1 incoming, 2 outgoing; setup 3 leaves the state
                            // unchanged.
                            if (!calls_in_progress)
                            {
                                switch (e.Data[2])
                                {
                                    case 0: SetBTDeviceState(BluetoothDeviceState.CONNECTED); break;
                                    case 1: SetBTDeviceState(BluetoothDeviceState.INCOMING_CALL_ESTABLISH); break;
                                    case 2: SetBTDeviceState(BluetoothDeviceState.OUTGOING_CALL_ESTABLISH); break;
                                    default: break;
                                }
                            }
                            else
                            {
                                // With a call in progress, the held-call byte decides: {1, 1, 0,
                                // 0, …} gives ACTIVE_CALL_SCO, held value 1 a three-way call on
                                // hold, and 2 a multi-call state.
                                switch (e.Data[3])
                                {
                                    case 0:
                                        SetBTDeviceState(BluetoothDeviceState.ACTIVE_CALL_SCO);
                                        a.Add("No calls held");
                                        break;
                                    case 1:
                                        SetBTDeviceState(BluetoothDeviceState.THREE_WAY_CALL_ON_HOLD);
                                        a.Add("Call is placed on hold or active/held calls swapped");
                                        break;
                                    case 2:
                                        SetBTDeviceState(BluetoothDeviceState.THREE_WAY_MULTI_CALL);
                                        a.Add("Call on hold, no active call");
                                        break;
                                }
                            }

                            _nomadBTModule.RemoteDevice.SignalStrength = e.Data[4];
                            a.Add(string.Format("SignalStrength = {0}", _nomadBTModule.RemoteDevice.SignalStrength));

                            _nomadBTModule.RemoteDevice.IsRoaming = e.Data[5] == 1;
                            a.Add(_nomadBTModule.RemoteDevice.IsRoaming ? "Roaming is active" : "Roaming is not active");

                            _nomadBTModule.RemoteDevice.BatteryLevel = e.Data[6];
                            a.Add(string.Format("BatteryLevel = {0}", _nomadBTModule.RemoteDevice.BatteryLevel));
                        }

                        // Each status update requests fresh RSSI and link quality, which come back
                        // as RssiNotification and LinkQualityNotification events.
                        _baseDevice.BtGetRssi(ChannelIndex);
                        _baseDevice.BtGetLinkQuality(ChannelIndex);

                        _logTo.Debug("StatusEvent Set!");
                        // Set after the state updates, even when Data is null, so a waiting
                        // HangupThreadFunction wakes and re-checks with this event already
                        // applied.
                        _btStatusEvent.Set();

                        break;
                    }

                case BluetoothEventTypes.HfpIncomingCall: CallingTelephoneNumber = e.Message; break;
                case BluetoothEventTypes.CallInitiated: SetBTDeviceState(BluetoothDeviceState.OUTGOING_CALL_ESTABLISH); break;
                case BluetoothEventTypes.HfpSubscriberNumber: _nomadBTModule.RemoteDevice.SubscriberNumber = e.Message; break;
                case BluetoothEventTypes.RssiNotification: _nomadBTModule.RemoteDevice.RSSI = e.Value; break;
                // Link quality is stored as unsigned, so a negative reported value wraps in the
                // default unchecked context.
                case BluetoothEventTypes.LinkQualityNotification: _nomadBTModule.RemoteDevice.RXQUAL = (uint)e.Value; break;
                case BluetoothEventTypes.RemoteNameNotification: _nomadBTModule.RemoteDevice.Name = e.Message; break;
                case BluetoothEventTypes.SupportedFeaturesResponse:
                {
                        a.Add(ByteArrayToString(e.Data));
                        break;
                    }
                case BluetoothEventTypes.AudioPathInfoResponse:
                    {
                        a.Add(ByteArrayToString(e.Data));
                        break;
                    }
                case BluetoothEventTypes.ScanModeSet:
                    {
                        // Only the value 3 (discoverable and connectable) counts as pairing;
                        // leaving pairing goes to READY only if the controller was in PAIRING, so
                        // a scan-mode change during a call leaves the state alone.
                        _pairingState = (int)e.Value;
                        _nomadBTModule.IsPairing = (_pairingState == 3);

                        if (_nomadBTModule.IsPairing)
                        {
                            SetBTDeviceState(BluetoothDeviceState.PAIRING);
                        }
                        else if (ChannelController.BluetoothDeviceState == BluetoothDeviceState.PAIRING)
                        {
                            SetBTDeviceState(BluetoothDeviceState.READY);
                        }

                        switch (e.Value)
                        {
                            case 0: a.Add("Not Discoverable or Connectable."); break;
                            case 1: a.Add("Discoverable but not Connectable."); break;
                            case 2: a.Add("Not Discoverable but Connectable."); break;
                            case 3: a.Add("Discoverable and Connectable."); break;
                        }

                        _logTo.Debug("PairingEvent Set!");
                        // Wakes StartPairing or StopPairing, whichever reset the handle before
                        // sending its scan-mode command.
                        _btPairingEvent.Set();
                        break;
                    }
                // Ignored Evens
                case BluetoothEventTypes.SupportedFeatures: break;
                // These types are recognised but produce no state change; they still reach
                // AddToStack, the app message and the log.
                case BluetoothEventTypes.BTStartedPairing: break;
                case BluetoothEventTypes.ScanModeChangedEvent: break;
                case BluetoothEventTypes.OutputLevelChangeSpeaker: break;
                case BluetoothEventTypes.InputLevelChangeMic: break;

                default:
                    {
                        // Unhandled Bluetooth Event Type
                        break;
                    }
            }

            // Send Message to app

            SendNomadBTMessageToApp(e, a.ToArray());

            // Summary lines are appended to the log message only for non-link-key events, since
            // for that type they contain the key.
            if (a.Count > 0 && e.Type != BluetoothEventTypes.LinkKeyNotification)
            {
                var sb = new StringBuilder();
                foreach (var s in a)
                    sb.AppendFormat(", {0}", s);
                message += sb.ToString();
            }

            _logTo.DebugFormat("Bluetooth Event: {0}{1}{2}{3}", e.Type, value, data, message);
        }

        private void SetBTDeviceState(BluetoothDeviceState newState)
        {
            // Does nothing before InitializeBT creates the module, so early events change neither
            // the controller nor the module state.
            if (_nomadBTModule != null)
            {
                // The controller is updated before the module, so the LED side reacts first.
                ChannelController.HandleBTDeviceState(newState);
                _nomadBTModule.BTDeviceState = newState;
            }
        }

        public void OutputChannelEventReceived(OutputChannelEventType eventType)
        {
            _logTo.DebugFormat("Channel Event Received: {0}", eventType);
        }

        public void ChannelOverRange(bool isOver)
        {
            _logTo.Error("Channel is OverRange");

            // The error is always logged, but Overdrive is raised only on a non-Bluetooth
            // interface and when the board asks for overdrive notifications.
            if (HardwareAudioInterface.IsBluetooth() || !_baseDevice.NotifyForOverdrive)
            {
                return;
            }

            if (Overdrive != null)
            {
                Overdrive(this, new ChannelEventArgs(isOver, ChannelIndex));
            }
        }

        #region BT Open/Close

        private enum AudioInterfaceState
        {
            BluetoothClosed,
            BluetoothClosing,
            BluetoothOpened,
            BluetoothOpening
        }

        /// <summary>
        /// Starts at BluetoothClosed, the first member, so the first OpenBTChannel is allowed.
        /// </summary>
        private AudioInterfaceState _audioInterfaceState;

        private void OpenBTChannel()
        {
            // Checked outside the lock, so only a closed or closing channel gets to open; any
            // other state just emits IsBusy false and returns.
            if (!(_audioInterfaceState == AudioInterfaceState.BluetoothClosed ||
                  _audioInterfaceState == AudioInterfaceState.BluetoothClosing))
            {
                IsBusy.OnNext(false);
                return;
            }
            lock (_openCloseSync)
            {
                IsBusy.OnNext(true);
                _audioInterfaceState = AudioInterfaceState.BluetoothOpening;
                _logTo.Debug("OpenBTChannel...");

                // Only the plain Analog and Bluetooth interfaces can open Bluetooth; wideband
                // variants return without opening.
                if (HardwareAudioInterface != AudioInterface.Analog &&
                    HardwareAudioInterface != AudioInterface.Bluetooth)
                {
                    IsBusy.OnNext(false);
                    return;
                }

                // The own address comes from InitializeBT, so opening before it ran stops here.
                if (BluetoothAddressRaw == null || BluetoothAddressRaw.Length == 0)
                {
                    _logTo.Debug("Cannot open Bluetooth channel!  Bluetooth address is invalid.");
                    IsBusy.OnNext(false);
                    return;
                }
                if (string.IsNullOrEmpty(_name))
                {
                    _logTo.Debug("Cannot open Bluetooth channel!  Bluetooth channel name is invalid.");
                    IsBusy.OnNext(false);
                    return;
                }
                if (string.IsNullOrEmpty(_pin))
                {
                    _logTo.Debug("Cannot open Bluetooth channel!  Bluetooth pin is invalid.");
                    IsBusy.OnNext(false);
                    return;
                }
                _logTo.Debug("Opening Bluetooth channel...");

                // Subscribed before BtOpen so the completing event can't be missed. Only the first
                // state change counts: InitializationComplete configures the link and marks it
                // opened, any other type marks it unavailable and closed. Finally emits IsBusy
                // false when that first event completes the sequence or the subscription is
                // disposed.
                var subscription = _stateChanged.Take(1).Finally(() => IsBusy.OnNext(false)).Subscribe(state =>
                    {
                        if (state == BluetoothEventTypes.InitializationComplete)
                        {
                            _logTo.DebugFormat("Bluetooth opened and initialized as {0}", IsAudioGateway ? "Audio Gateway" : "Hands Free");
                            _logTo.DebugFormat("BtEnablePlc true");
                            _baseDevice.BtEnablePlc(ChannelIndex, true);

                            SetBTDeviceState(BluetoothDeviceState.READY);

                            _logTo.DebugFormat("BluetoothHfpVersion set to {0}", (BluetoothHfpVersion)HFPVersion);
                            // The stored HFP version is sent again after initialisation, since the
                            // board's link has just been opened.
                            _baseDevice.BtSetHfpVersion(ChannelIndex, (BluetoothHfpVersion)HFPVersion);

                            _baseDevice.BtAllowPacketSniff(ChannelIndex, false);
                            _logTo.DebugFormat("AllowPacketSniff: {0}", false);

                            // Assigning the property pushes the Extended filter to the board
                            // through its setter.
                            BluetoothEventFilter = BluetoothEventFilter.Extended;
                            IsAudioConnected = false;
                            _audioInterfaceState = AudioInterfaceState.BluetoothOpened;
                        }
                        else
                        {
                            _logTo.Error("Failed to initialize Bluetooth!");
                            SetBTDeviceState(BluetoothDeviceState.NOT_AVAILABLE);
                            _audioInterfaceState = AudioInterfaceState.BluetoothClosed;
                        }
                    });

                // On a refused open the subscription is disposed, so a later unrelated state
                // change can't be taken as this open's result.
                if (!_baseDevice.BtOpen(ChannelIndex, BluetoothAddressRaw, _name, _pin, IsAudioGateway))
                {
                    subscription.Dispose();
                    SetBTDeviceState(BluetoothDeviceState.NOT_AVAILABLE);
                    _logTo.Error("Failed to initialize Bluetooth!");
                    IsBusy.OnNext(false);
                }
            }
        }

        private void CloseBTChannel()
        {
            // Closing is skipped unless commands are OK and the channel is fully opened, so an
            // open still in progress can't be closed.
            if (!ChannelController.BtCommandsOk)
            {
                return;
            }
            if (_audioInterfaceState != AudioInterfaceState.BluetoothOpened)
            {
                return;
            }

            lock (_openCloseSync)
            {
                IsBusy.OnNext(true);
                _audioInterfaceState = AudioInterfaceState.BluetoothClosing;
                _logTo.Debug("Closing Bluetooth channel...");

                // Only the very next state change is examined; if it isn't Closed, nothing is
                // updated and the state stays BluetoothClosing, which OpenBTChannel still accepts.
                var subscription = _stateChanged.Take(1).Finally(() => IsBusy.OnNext(false)).Where(types => types == BluetoothEventTypes.Closed).Subscribe(state =>
                    {
                        _nomadBTModule.IsPairing = false;
                        _nomadBTModule.BTDeviceState = BluetoothDeviceState.NOT_AVAILABLE;
                        _logTo.Debug("Bluetooth channel closed");
                        _audioInterfaceState = AudioInterfaceState.BluetoothClosed;
                    });

                // Sent after subscribing so the Closed event can't arrive before the handler is in
                // place.
                _baseDevice.BtClose(ChannelIndex);
            }
        }

        private void SelectAnalogInterface()
        {
            // Wideband needs both the Hydra licence and a Wideband or BluetoothWideband interface:
            // an unlicensed unit on Wideband still gets narrowband.
            bool isWideband =   _btDevice.IsLicensedForHydra && (HardwareAudioInterface == AudioInterface.Wideband ||
                                                          HardwareAudioInterface == AudioInterface.BluetoothWideband);

            if (_baseDevice.SelectAnalogInterface(ChannelIndex, isWideband))
            {
                _logTo.InfoFormat("HardwareAudioInterface set to {0}", isWideband ? "Wideband" : "Narrowband");
            }
            else
            {
                _logTo.ErrorFormat("Failed to set HardwareAudioInterface to {0}", isWideband ? "Wideband" : "Narrowband");
            }

            // Emitted whatever the board result, so a busy indicator raised for the switch always
            // clears.
            IsBusy.OnNext(false);

        }

        public void SetAnalogInterface(int channelindex)
        {
            // Always selects wideband on this channel's ChannelIndex, without the licence check
            // that SelectAnalogInterface applies.
            bool isWideband = true;
            _baseDevice.SelectAnalogInterface(ChannelIndex, isWideband);
        }

        #endregion BT Open/Close

        private void UpdatePairHistory()
        {
            // One entry per channel and unit serial: an existing match is updated in place,
            // otherwise a new entry is added; both store the text forms of address and key.
            BluetoothPairHistory pairHistory = SharedCompnentInfo.Instance.BluetoothPairHistory.FirstOrDefault(a => a.ChannelIndex == ChannelIndex && a.SerialNumber == SharedCompnentInfo.Instance.SerialNumber);

            if (pairHistory != null)
            {
                pairHistory.ChannelIndex = ChannelIndex;
                pairHistory.SerialNumber = SharedCompnentInfo.Instance.SerialNumber;
                pairHistory.LinkKeyRaw = LinkKey;
                pairHistory.RemoteBtAddress = RemoteBTAddress;
            }
            else
            {
                var newHistory = new BluetoothPairHistory();
                newHistory.ChannelIndex = ChannelIndex;
                newHistory.SerialNumber = SharedCompnentInfo.Instance.SerialNumber;
                newHistory.LinkKeyRaw = LinkKey;
                newHistory.RemoteBtAddress = RemoteBTAddress;

                SharedCompnentInfo.Instance.BluetoothPairHistory.Add(newHistory);
            }
        }
    }
}
