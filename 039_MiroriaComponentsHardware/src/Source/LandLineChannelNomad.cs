using log4net;
using Welsaro.Components.Messages;
using Welsaro.Components.Messages.Enums;
using Welsaro.Components.MVVM.Classes;
using Welsaro.Components.TaskFramework.Devices;
using Miroria.Components.Hardware.Interfaces;
using System;
using System.Reactive.Subjects;
using System.Threading;

namespace Miroria.Components.Hardware.Source
{
    /// <summary>
    /// Represents the analog land line channel of the Nomad.
    /// </summary>
    /// <seealso cref="Welsaro.Components.MVVM.Classes.ObservableObject" />
    /// <seealso cref="Welsaro.Components.TaskFramework.Devices.ILandLineChannel" />
    public class LandLineChannelNomad : ObservableObject, ILandLineChannel
    {
        private readonly ILog _logTo;
        /// <summary>
        /// Gets base device
        /// </summary>
        public NomadDevice BaseDevice { get; }

        #region Public Properties

        /// <summary>
        /// The channel index.
        /// </summary>
        private int channelIndex;

        /// <summary>
        /// Gets the index of the channel.
        /// </summary>
        /// <value>
        /// The index of the channel.
        /// </value>
        public int ChannelIndex
        {
            get => channelIndex;
            set => SetProperty(ref channelIndex, value);
        }

        private LEDColor _ledColor;
        /// <summary>
        /// Gets/sets the LED color of this channel.
        /// </summary>
        public LEDColor LEDColor
        {
            get { return _ledColor; }
            set
            {
                // Setting the current colour does nothing, so no hardware call is made for a
                // repeated value.
                if (_ledColor == value)
                    return;

                // The cached colour is updated only when the device call succeeds. After a failure
                // the old colour stays, so setting the same value again will retry.
                if (BaseDevice.SetLedColor(ChannelIndex, value))
                {
                    _ledColor = value;
                    return;
                }

                _logTo.ErrorFormat("Failed to set LED color to {0}", value);
                return;
            }
        }

        /// <summary>
        /// The audio device
        /// </summary>
        private IAudioDevice audioDevice;

        /// <summary>
        /// Gets the LandLine device.
        /// </summary>
        /// <value>
        /// The LandLine device.
        /// </value>
        public IAudioDevice AudioDevice
        {
            get => audioDevice;
            private set => SetProperty(ref audioDevice, value);
        }

        /// <summary>
        /// The channel controller
        /// </summary>
        private ChannelLEDController channelController;
        /// <summary>
        /// Gets the channel controller.
        /// </summary>
        /// <value>
        /// The channel controller.
        /// </value>
        public ChannelLEDController ChannelController
        {
            get => channelController;
            set => SetProperty(ref channelController, value);
        }

        /// <summary>
        /// The is busy
        /// </summary>
        private Subject<bool> isBusy;
        /// <summary>
        /// Gets or sets the is busy.
        /// </summary>
        /// <value>
        /// The is busy.
        /// </value>
        public Subject<bool> IsBusy
        {
            get => isBusy;
            set => SetProperty(ref isBusy, value);
        }

        /// <summary>
        /// Gets or sets the hfp version.
        /// </summary>
        /// <value>
        /// The hfp version.
        /// </value>
        public int HFPVersion { get; set; }

        private NomadLLModule _nomadLLModule;

        private NomadLandLineDevice _llDevice;

        private int _inputLevel;

        /// <summary>
        /// Gets/sets the input level.
        /// </summary>
        public int InputLevel
        {
            get
            {
                return _inputLevel;
            }
            set
            {
                // Setting the current value makes no hardware call and raises no change
                // notification.
                if (_inputLevel == value)
                    return;

                // The level is cast to byte before it is sent. Values outside 0..255 wrap, e.g.
                // 300 is sent as 44 and -1 as 255. The stored int keeps the value that was passed
                // in.
                if (BaseDevice.SetInputLevel(ChannelIndex, (byte)value))
                {
                    // The backing field and the change notification are updated only after the
                    // device accepts the level. After a failure the previous value is still
                    // reported.
                    SetProperty(ref _inputLevel, value);
                    _logTo.DebugFormat("Input level set to {0}.", value);
                    return;
                }

                _logTo.ErrorFormat("Failed to set Inputlevel to {0}.", value);
            }
        }

        private int _outputLevel;

        /// <summary>
        /// Gets/sets the output level.
        /// </summary>
        public int OutputLevel
        {
            get
            {
                return _outputLevel;
            }
            set
            {
                if (_outputLevel == value)
                    return;

                // Same byte cast as InputLevel. The stored value changes only when the device
                // accepts it.
                if (BaseDevice.SetOutputLevel(ChannelIndex, (byte)value))
                {
                    SetProperty(ref _outputLevel, value);
                    _logTo.DebugFormat("Output level set to {0}.", _outputLevel);
                    return;
                }

                _logTo.ErrorFormat("Failed to set Outputlevel to {0}.", value);
            }
        }

        /// <summary>
        /// Is this device mdm enabled
        /// </summary>
        private bool _isMdmEnabled = false;

        /// <summary>
        /// Gets/sets whether this device is MDM enabled
        /// </summary>
        public bool IsMDMEnabled
        {
            get
            {
                return _isMdmEnabled;
            }
            set
            {
                if (_isMdmEnabled == value)
                    return;

                // Any change stores false, whatever value is passed in. Because the field starts
                // false and equal values return early, this property always reads false.
                SetProperty(ref _isMdmEnabled, false);
            }
        }

        /// <summary>
        /// Gets/sets the ability of a channel to be played. Used for selecting the channel
        /// to be played.
        /// </summary>
        private bool _isEnabled;

        /// <summary>
        /// Gets/sets The ability of a channel to be played. Used for selecting the channel
        /// to be played.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }

        /// <summary>
        /// The display name
        /// </summary>
        private string displayName;
        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public string DisplayName
        {
            get => displayName;
            set => SetProperty(ref displayName, value);
        }

        /// <summary>
        /// The source file path
        /// </summary>
        private string _sourceFilePath;

        /// <summary>
        /// Gets/sets the file that will be played back.
        /// </summary>
        public string SourceFilePath
        {
            get => _sourceFilePath;
            set
            {
                SetProperty(ref _sourceFilePath, value);
                _logTo.InfoFormat("SourceFilePath set to {0}.", _sourceFilePath);
            }
        }

        /// <summary>
        /// The record file path
        /// </summary>
        private string _recordFilePath;

        /// <summary>
        /// Gets/sets the file that will hold the recording.
        /// </summary>
        public string RecordFilePath
        {
            get => _recordFilePath;
            set
            {
                SetProperty(ref _recordFilePath, value);
                _logTo.InfoFormat("RecordFilePath set to {0}", _recordFilePath);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has variable audio interface.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has variable audio interface; otherwise, <c>false</c>.
        /// </value>
        public bool HasVariableAudioInterface => false;

        /// <summary>
        /// The hardware audio interface
        /// </summary>
        private AudioInterface hardwareAudioInterface;
        /// <summary>
        /// Gets or sets the hardware audio interface.
        /// </summary>
        /// <value>
        /// The hardware audio interface.
        /// </value>
        public AudioInterface HardwareAudioInterface
        {
            get => hardwareAudioInterface;
            set => SetProperty(ref hardwareAudioInterface, value);
        }

        /// <summary>
        /// The capture buffer
        /// </summary>
        private IAudioCaptureBuffer captureBuffer;
        /// <summary>
        /// Gets the capture buffer.
        /// </summary>
        /// <value>
        /// The capture buffer.
        /// </value>
        public IAudioCaptureBuffer CaptureBuffer
        {
            get => captureBuffer;
            private set => SetProperty(ref captureBuffer, value);
        }

        private bool _isToneDetectionEnabled;
        /// <summary>
        /// Gets/sets is the tone detection service enabled or not
        /// </summary>
        public bool IsToneDetectionEnabled
        {
            get { return _isToneDetectionEnabled; }
            set
            {
                SetProperty(ref _isToneDetectionEnabled, value);
                _logTo.InfoFormat("ToneDetection {0}.", _isToneDetectionEnabled ? "Enabled" : "Disabled");
            }
        }

        /// <summary>
        /// The tone detection config
        /// </summary>
        private ToneDetectionConfig toneDetectionConfig;
        /// <summary>
        /// Gets or sets the tone detection config.
        /// </summary>
        /// <value>
        /// The tone detection config.
        /// </value>
        public ToneDetectionConfig ToneDetectionConfig
        {
            get => toneDetectionConfig;
            set => SetProperty(ref toneDetectionConfig, value);
        }

        /// <summary>
        /// Gets the sample rate.
        /// </summary>
        /// <value>
        /// The sample rate.
        /// </value>
        public AudioSampleRate SampleRate => AudioDevice.GetSampleRateByChannelIndex(ChannelIndex);

        /// <summary>
        /// The land line module
        /// </summary>
        private ILandLineModule landLineModule;
        /// <summary>
        /// Gets or sets the land line module.
        /// </summary>
        /// <value>
        /// The land line module.
        /// </value>
        public ILandLineModule LandLineModule
        {
            get => landLineModule;
            set => SetProperty(ref landLineModule, value);
        }
        #endregion

        #region Events

        /// <summary>
        /// Occurs when [overdrive].
        /// </summary>
        public event EventHandler<ChannelEventArgs> Overdrive;
        /// <summary>
        /// Occurs when [overrun].
        /// </summary>
        public event EventHandler<ChannelEventArgs> Overrun;
        /// <summary>
        /// Occurs when [underrun].
        /// </summary>
        public event EventHandler<ChannelEventArgs> Underrun;
        /// <summary>
        /// Occurs when [hangup tone detected].
        /// </summary>
        public event EventHandler<System.EventArgs> HangupToneDetected;
        /// <summary>
        /// Occurs when [is off hook changed].
        /// </summary>
        public event EventHandler<System.EventArgs> IsOffHookChanged;
        /// <summary>
        /// Occurs when [is ringing changed].
        /// </summary>
        public event EventHandler<System.EventArgs> IsRingingChanged;
        /// <summary>
        /// Called when [hangup detected].
        /// </summary>
        public event EventHandler<System.EventArgs> HangupDetected;

        private object obj = new object();

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="LandLineChannelNomad"/> class.
        /// </summary>
        /// <param name="landLineDevice">The land line device.</param>
        /// <param name="channelIndex">Index of the channel.</param>
        public LandLineChannelNomad(NomadLandLineDevice landLineDevice, int channelIndex)
        {
            // Logger name carries the channel index, so each channel's log lines can be told
            // apart, e.g. "LandLineChannelNomad 2".
            _logTo = LogManager.GetLogger($"{GetType().Name} {channelIndex}");
            _logTo.InfoFormat("Channel {0} created.", channelIndex);

            _llDevice = landLineDevice;

            // BaseDevice is taken from the land line device before anything else uses it. The LED,
            // level, power and audio calls below all go through BaseDevice, so it must be set
            // first.
            this.BaseDevice = _llDevice.NomadDevice;
            this.HardwareAudioInterface = AudioInterface.LandLine;
            this.AudioDevice = landLineDevice;
            // ChannelIndex is set before the controller is built because the controller receives
            // this instance and may read the index.
            this.ChannelIndex = channelIndex;

            // The controller reports colours as a value that is cast to LEDColor. Setting the
            // property sends the colour to the hardware and keeps it only if the device accepts
            // it.
            this.ChannelController = new ChannelLEDController(this, (i) => { LEDColor = (LEDColor)i; });
            this.IsBusy = new Subject<bool>();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Answers the incoming call.
        /// </summary>
        public void AnswerIncomingCall()
        {
            // Nothing is sent to the line here. The branch only logs whether the connection and
            // controller checks pass.
            if (IsHardwareConnected && ChannelController.BtCommandsOk)
                _logTo.DebugFormat("AnswerIncomingCall");
            else
                _logTo.Error("Unable to answer incoming call!  BluetoothChannel is uninitialized!");
        }

        /// <summary>
        /// Gets the device connection status.
        /// </summary>
        /// <value>
        /// The is hardware connected.
        /// </value>
        private bool IsHardwareConnected => _llDevice.IsHardwareConnected;

        /// <summary>
        /// Must be called before LandLineEventReceived, AnswerCall, Dial, HangUp or
        /// SetCallSetStateToActiveCall. Those methods use _nomadLLModule without a null check.
        /// </summary>
        public void InitializeLLChannel()
        {
            if (_llDevice == null)
                throw new Exception("Failed to Initialize Nomad LandLine Device");

            _nomadLLModule = new NomadLLModule(this, false);

            // The module name combines the device serial number with a 1-based channel number,
            // e.g. serial "X" and index 0 give "X-CH1".
            _nomadLLModule.SetName($"{_llDevice.SerialNumber}-CH{ChannelIndex + 1}");
            // LandLineModule raises a change notification, so listeners see the module only once
            // it is named.
            LandLineModule = _nomadLLModule;
        }

        /// <summary>
        /// Plays the DTMF.
        /// </summary>
        /// <param name="dtmfString">The DTMF string.</param>
        public void PlayDTMF(string dtmfString)
        {
            // Tones are sent only when the hardware is connected and the controller reports that
            // commands are possible. Otherwise the whole string is logged and dropped.
            if (IsHardwareConnected && ChannelController.BtCommandsOk)
            {
                _logTo.InfoFormat("Playing DTMF tones {0}", dtmfString);
                // Each character goes out as a separate tone with no delay in between, unlike
                // Dial.
                foreach (char dtmfChar in dtmfString)
                {
                    BaseDevice.BtSendDtmfTone(ChannelIndex, dtmfChar);
                }
            }
            else
                _logTo.ErrorFormat("Unable to play DTMF tones {0}!  BluetoothChannel is not initialized!", dtmfString);
        }

        public void LandLineEventReceived(LandLineEventArgs e)
        {
            // The event type is compared by its name through nameof. Event types other than
            // Ringing and Hangup are ignored.
            switch (e.Type.ToString())
            {
                case nameof(Welsaro.Components.Messages.Enums.LandLineStatusEventType.Ringing):
                    // A ringing line is marked as an incoming call and then answered at once, so
                    // the state briefly passes through IncomingCall before it reaches CallActive.
                    _nomadLLModule.CCDeviceState = CallControlDeviceState.RINGING;
                    _logTo.Info("We are ringing, lets answer the call");
                    SetLedColor(CallControlDeviceState.RINGING);
                    AnswerCall();
                    break;

                case nameof(Welsaro.Components.Messages.Enums.LandLineStatusEventType.Hangup):
                    _logTo.Info("We hang up.");
                    // The line goes on hook before the state becomes Idle, so listeners never see
                    // Idle while the line is still off hook.
                    BaseDevice.SetOnHook(ChannelIndex);
                    _nomadLLModule.CCDeviceState = CallControlDeviceState.READY;
                    SetLedColor(CallControlDeviceState.READY);
                    break;
            }
        }

        private CallControlDeviceState _ccDeviceState;
        /// <summary>
        /// Gets/sets the call control device state
        /// </summary>
        public event EventHandler<GenericEventArgs<CallControlDeviceState>> CCDeviceStateChanged;

        /// <summary>
        /// This setter raises the change event only when the value really changes. Handlers run on
        /// the thread that sets the state.
        /// </summary>
        public CallControlDeviceState CCDeviceState { get { return _ccDeviceState; }
            set
            {
                if (_ccDeviceState == value) return;
                _ccDeviceState = value;
                CCDeviceStateChanged?.Invoke(this, new GenericEventArgs<CallControlDeviceState>(_ccDeviceState));
            }
        }

        public void PlaySourceFile(bool enable)
        {
            // The lock keeps preload/start and stop/flush on this channel from interleaving when
            // they are called from several threads.
            lock (obj)
            {
                if (enable)
                {
                    // The file is preloaded before output starts. If the preload fails, output is
                    // never started and only an error is logged.
                    if (BaseDevice.PreLoadSourceFile(ChannelIndex, _sourceFilePath, -1))
                    {
                        _logTo.Debug("Preloading of source file completed successfully.");

                        BaseDevice.StartOutput(ChannelIndex);
                        _logTo.Info("Sourcing started.");
                        return;
                    }

                    _logTo.ErrorFormat("Preloading of {0} file failed!", SourceFilePath);
                    return;
                }

                // A false argument stops and flushes output even if nothing is playing.
                BaseDevice.StopAndFlushOutput(ChannelIndex);
                _logTo.Info("Sourcing stopped.");
            }
        }

        /// <summary>
        /// Enables/disables the recording
        /// </summary>
        /// <param name="enable"></param>
        public void Record(bool enable)
        {
            if (enable)
            {
                // The recording file is created at the channel's current sample rate. That rate is
                // read each time recording starts.
                SampleRate sr = _llDevice.GetNomadSampleRateByChannelIndex(ChannelIndex);
                // Recording starts only when the file was created. After a failure the method
                // returns without starting.
                if (BaseDevice.CreateRecordingFile(ChannelIndex, RecordFilePath, sr, true))
                {
                    _logTo.DebugFormat("Recording file {0} created @ {1}", RecordFilePath, sr);
                    BaseDevice.StartRecording(ChannelIndex);
                    _logTo.Info("Recording started.");
                }
                else
                {
                    _logTo.Error("Failed to create recording file.");
                }
                return;
            }
            // A false argument stops recording even if none was started.
            BaseDevice.StopRecording(ChannelIndex);
            _logTo.InfoFormat("Recording stopped on {0}", RecordFilePath);
        }

        public IObserver<LandLineEventArgs> HandleLandLineEventReceived { get; set; }

        /// <summary>
        /// Set the power
        /// </summary>
        /// <param name="enable"></param>
        public void SetPower(bool enable)
        {
            _logTo.InfoFormat("Enable the Ports, Channel : {0}", ChannelIndex);
            var isPowerSet = BaseDevice.SetPortPower(ChannelIndex, enable);
            _logTo.InfoFormat("Result : {0}, Channel : {1}", isPowerSet, ChannelIndex);
        }

        /// <summary>
        /// Sets the power off.
        /// </summary>
        public void SetPowerOff()
        {
            _logTo.InfoFormat("Disable the Ports, Channel : {0}", ChannelIndex);
            var isPowerSet = BaseDevice.SetPortPower(ChannelIndex, false);
            _logTo.InfoFormat("Result : {0}, Channel : {1}", isPowerSet, ChannelIndex);
        }
        /// <summary>
        /// Answers the call.
        /// </summary>
        public void AnswerCall()
        {
            _logTo.Info("Answer the call");
            // The line goes off hook before the state is set to CallActive.
            BaseDevice.SetOffHook(ChannelIndex);
            _nomadLLModule.CCDeviceState = CallControlDeviceState.ACTIVE_CALL;
            // The LED is updated after the state change so the colour matches the new state.
            SetLedColor(CallControlDeviceState.ACTIVE_CALL);
        }

        /// <summary>
        /// Sets the call set state to Active call.
        /// </summary>
        public void SetCallSetStateToActiveCall()
        {
            _nomadLLModule.CCDeviceState = CallControlDeviceState.ACTIVE_CALL;
            SetLedColor(CallControlDeviceState.ACTIVE_CALL);
        }
        /// <summary>
        /// Dials the specified number to dial.
        /// </summary>
        /// <param name="numberToDial">The number to dial.</param>
        public void Dial(string numberToDial)
        {
            _logTo.Info("Make the Call");
            // The line goes off hook before any digits are sent, so that the tones reach the line.
            BaseDevice.SetOffHook(ChannelIndex);

            // A null numberToDial throws here, after the line has already gone off hook. An empty
            // string leaves the line off hook and moves the state straight to Dialing.
            foreach (var item in numberToDial.ToCharArray())
            {
                BaseDevice.SendDtmf(ChannelIndex, item.ToString());
                // Each digit is followed by a 400 ms pause, and this blocks the calling thread.
                // For example, ten digits take about 4 seconds.
                Thread.Sleep(400);
            }

            // The state becomes Dialing only after every digit has been sent.
            _nomadLLModule.CCDeviceState = CallControlDeviceState.DIALING;
            SetLedColor(CallControlDeviceState.DIALING);
        }
        /// <summary>
        /// Hangs up.
        /// </summary>
        public void HangUp()
        {
            // HangUp sets the state to Ready, whereas a Hangup event sets it to Idle. Listeners
            // can tell the two paths apart, and the LED is not changed here.
            BaseDevice.SetOnHook(ChannelIndex);
            _nomadLLModule.CCDeviceState = CallControlDeviceState.READY;
        }

        /// <summary>
        /// Performs disposal operations
        /// </summary>
        public void Dispose()
        {
            // Only the controller is disposed. The subjects in this class are not completed here.
            if (ChannelController != null)
            {
                ChannelController.Dispose();
            }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Initialize()
        {
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public void Stop()
        {
        }

        /// <summary>
        /// Gets the wideband ratio.
        /// </summary>
        /// <returns>The wideband ratio, a percentage.</returns>
        public double GetWidebandRatio()
        {
            // This channel always reports a wideband ratio of 0.
            return 0;
        }

        /// <summary>
        /// Called when [hangup detected].
        /// </summary>
        public void OnHangupDetected() { }

        public Subject<LandLineEventArgs> _landLineEventArgsSubject = new Subject<LandLineEventArgs>();

        private const int MaxStateLimit = 20;
        private readonly object _stateSync = new object();
        private readonly Subject<BluetoothEventTypes> _stateChanged = new Subject<BluetoothEventTypes>();
        
        /// <summary>
        /// Disconnect the audio.
        /// </summary>
        /// <param name="channelindex"></param>
        public void DisconnectAudio(int channelindex)
        {
            try
            {
                _logTo.DebugFormat("Disconnect the audio for ChannelIndex: {0}", channelindex);
                // Any exception from the device is logged and swallowed, so callers never see a
                // failure.
                BaseDevice.BtDisconnectAudio(channelindex);
            }
            catch (Exception ex)
            {
                _logTo.Error("Error Disconnecting the audio", ex);
            }
        }

        /// <summary>
        /// Sets the audio stream.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="v"></param>
        public void SetAudioStream(int channelIndex, bool v)
        {
            string DAC = "Analog";
            // The stream is chosen from the configured hardware interface and this instance's
            // ChannelIndex. The channelIndex and v arguments are not used.
            BaseDevice.SelectAudioStream(ChannelIndex, HardwareAudioInterface.IsBluetooth());
            _logTo.DebugFormat("_baseDevice.SelectAudioStream {0}", DAC);
        }

        private bool isOffHook;
        /// <summary>
        /// Gets/sets whether the channel is off hook.  When true we should be ready to play.
        /// </summary>
        public bool IsOffHook
        {
            get => isOffHook;
            set => SetProperty(ref isOffHook, value);
        }

        private bool isRinging;
        /// <summary>
        /// Gets/sets whether the channel is ringing
        /// </summary>
        public bool IsRinging
        {
            get => isRinging;
            set => SetProperty(ref isRinging, value);
        }

        /// <summary>
        /// Sets the color of the led based upon outgoing or incoming call.
        /// </summary>
        /// <param name="state">The state.</param>
        public void SetLedColor(CallControlDeviceState state)
        {
            // The controller maps the call state to a colour and applies it through the LEDColor
            // setter.
            ChannelController.HandleLlLedColor(state);
        }
        #endregion
    }
}
