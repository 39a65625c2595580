/*
 * Provides the abstract base for a Bluetooth hands-free module that mirrors device state in
 * view-model properties and relays messages between the device and the app. Most state setters are
 * protected internal, so subclasses and this assembly feed in values reported by the device; a
 * setter that checks for change returns early on an equal value, otherwise stores it, raises its
 * typed event and then calls OnPropertyChanged. The command methods are virtual and in this class
 * only log, so real behaviour comes from overrides. Messages for the app go out through
 * SendMessageToApp (MessageFromDevice) and messages for the device through OnBTMessageToDevice
 * (MessageToDevice), each tagged with a channel index.
 */
using System;
using System.Diagnostics;
using log4net;
using Welsaro.Components.MVVM;
using Welsaro.Components.Messages;
using Welsaro.Components.Messages.HFP;
using Welsaro.Components.TaskFramework.Devices;
using Miroria.Components.Shared;

namespace Welsaro.Components.BTModule
{
    /// <summary>
    /// Also implements IBluetoothModule, so the extension method below can query any instance
    /// through that interface.
    /// </summary>
    public abstract class BTModule : ViewModelBase, IBluetoothModule
    {
        /// <summary>
        /// Logger named from the runtime type and channel index, e.g. a subclass Foo on channel 2
        /// logs as "Foo[2]"; it is readonly and set once in the constructor.
        /// </summary>
        protected readonly ILog _log;
        protected string _article;
        protected string _audioInterface;
        protected string _autoRedialNumber;
        protected uint _autoRedialWaitTimeSeconds;
        protected string _btAddr;
        /// <summary>
        /// Channel given at construction; its ChannelIndex seeds PhysicalIndex and names the
        /// logger, and BTDeviceState reads it again when reporting a state change.
        /// </summary>
        protected IBluetoothChannel _btChannel;
        protected BluetoothDeviceState _btDeviceState;
        protected string _callerID;
        protected bool _canDial;
        protected CallControlDeviceState _ccDeviceState;
        /// <summary>
        /// Stored from the constructor; this class never reads it.
        /// </summary>
        protected bool _echoDeviceCommands;
        protected string _fcc;
        protected string _firmwareName;
        protected Version _hwVersion;
        protected bool _isAutoRedialEnabled;
        protected bool _isDeviceReconnectEnabled;
        protected bool _isPairing;
        protected bool _isPowerOn;
        protected string _name;
        /// <summary>
        /// Backing field for PhysicalIndex, which GetMessageHeader and SendMessageToApp stamp onto
        /// outgoing messages.
        /// </summary>
        protected uint _physicalIndex;
        protected string _pin;
        protected string _qdid;
        protected uint _reconnectAttempts;
        protected uint _reconnectWaitTime;
        protected RemoteDevice _remoteDevice;
        protected Version _swVersion;
        /// <summary>
        /// Independent auto-property: nothing in this class reads or writes it, and it is not the
        /// index used in message headers.
        /// </summary>
        public uint PhysicalChannelIndex { get; set; }
        public IPhysicalDevice PhysicalDevice { get; set; }

        /// <summary>
        /// The ...Changed events are raised by the setters of the matching properties; Pairing
        /// fires from the IsPairing setter, Ring from OnRing and FatalDeviceError from
        /// OnDeviceError.
        /// </summary>
        public event EventHandler<PairingEventArgs> Pairing;
        public event EventHandler<EventArgs> Ring;
        public event EventHandler<EventArgs> FatalDeviceError;
        public event EventHandler<GenericEventArgs<CallControlDeviceState>> CCDeviceStateChanged;
        public event EventHandler<GenericEventArgs<bool>> IsPowerOnChanged;
        public event EventHandler<GenericEventArgs<string>> CallerIDChanged;

        /// <summary>
        /// Raised only through OnDialStatusMessageReceived, which passes the message on unchanged.
        /// </summary>
        public event EventHandler<GenericEventArgs<HfpDialStatusMessage>> DialStatusMessageReceived;

        /// <summary>
        /// Its args carry BTChannel.ChannelIndex rather than PhysicalIndex, together with the new
        /// state.
        /// </summary>
        public event EventHandler<BluetoothModuleEventArgs<BluetoothDeviceState>> BTDeviceStateChanged;

        public event EventHandler<GenericEventArgs<Version>> SWVersionChanged;
        public event EventHandler<GenericEventArgs<Version>> HWVersionChanged;
        public event EventHandler<GenericEventArgs<string>> NameChanged;
        public event EventHandler<GenericEventArgs<string>> PINChanged;
        public event EventHandler<GenericEventArgs<string>> BTADDRChanged;
        public event EventHandler<GenericEventArgs<string>> FirmwareNameChanged;
        public event EventHandler<GenericEventArgs<string>> AudioInterfaceChanged;
        public event EventHandler<GenericEventArgs<string>> ArticleChanged;
        public event EventHandler<GenericEventArgs<string>> FCCChanged;
        public event EventHandler<GenericEventArgs<string>> QDIDChanged;
        public event EventHandler<GenericEventArgs<bool>> IsPairingChanged;

        /// <summary>
        /// this should be raised by the underlying device to signal the app to send a message
        /// to the device.
        /// </summary>
        public event EventHandler<MessageEventArgs> MessageToDevice;

        /// <summary>
        /// this should be raised by the underlying device to signal the app that we have a new
        /// message from the device (we decide what serializer to use)
        /// </summary>
        public event EventHandler<MessageEventArgs> MessageFromDevice;

        /// <summary>
        /// Call-control state; a change is reported three ways, in this order: a
        /// CallControlDeviceStateMessage to the app, CCDeviceStateChanged, then PropertyChanged.
        /// </summary>
        public CallControlDeviceState CCDeviceState
        {
            get { return _ccDeviceState; }

            protected internal set
            {
                // Equal values return here, so repeating the same state sends no message to the
                // app.
                if (_ccDeviceState == value)
                {
                    return;
                }

                _ccDeviceState = value;

                // A fresh header is built per change, so it carries the current PhysicalIndex and
                // the time at the moment of the change.
                var message = new CallControlDeviceStateMessage(GetMessageHeader(), _ccDeviceState);

                SendMessageToApp(message);

                if (CCDeviceStateChanged != null)
                {
                    CCDeviceStateChanged(this, new GenericEventArgs<CallControlDeviceState>(_ccDeviceState));
                }

                OnPropertyChanged("CCDeviceState");
            }
        }

        /// <summary>
        /// Read-only here; nothing in this class assigns _remoteDevice, so it stays null unless a
        /// subclass sets it.
        /// </summary>
        public RemoteDevice RemoteDevice
        {
            get { return _remoteDevice; }
        }

        public string Name
        {
            get { return _name; }

            /// <summary>
            /// set via CMD
            /// </summary>
            protected internal set
            {
                // Equal names return early, so SetName with the current name raises no events.
                if (_name == value)
                {
                    return;
                }

                _name = value;

                if (NameChanged != null)
                {
                    NameChanged(this, new GenericEventArgs<string>(_name));
                }

                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Reading this property runs CheckCanDeviceDial, which sets CanDial to true, so the getter
        /// returns true and, on the first read after a false value, raises PropertyChanged from
        /// inside the getter.
        /// </summary>
        public bool CanDial
        {
            get
            {
                CheckCanDeviceDial();

                return _canDial;
            }

            protected internal set
            {
                if (_canDial == value) return;

                _canDial = value;

                OnPropertyChanged("CanDial");
            }
        }

        public string CallerID
        {
            get
            {
                return _callerID;
            }

            protected internal set
            {
                if (_callerID == value)
                {
                    return;
                }

                _callerID = value;

                if (CallerIDChanged != null)
                {
                    CallerIDChanged(this, new GenericEventArgs<string>(_callerID));
                }

                OnPropertyChanged("CallerID");
            }
        }

        /// <summary>
        /// This and the following reconnect and redial settings have public setters that only store
        /// the value and raise PropertyChanged; no typed event is raised for them.
        /// </summary>
        public bool IsDeviceReconnectEnabled
        {
            get
            {
                return _isDeviceReconnectEnabled;
            }
            set
            {
                if (_isDeviceReconnectEnabled == value)
                {
                    return;
                }

                _isDeviceReconnectEnabled = value;
                OnPropertyChanged("IsDeviceReconnectEnabled");
            }
        }

        public bool IsAutoRedialEnabled
        {
            get
            {
                return _isAutoRedialEnabled;
            }
            set
            {
                if (_isAutoRedialEnabled == value)
                {
                    return;
                }

                _isAutoRedialEnabled = value;
                OnPropertyChanged("IsAutoRedialEnabled");
            }
        }

        /// <summary>
        /// Plain auto-property: setting it raises no event and no PropertyChanged.
        /// </summary>
        public bool IsAutoAnswerEnabled
        {
            get; set;
        }

        public uint DeviceReconnectAttempts
        {
            get
            {
                return _reconnectAttempts;
            }
            set
            {
                if (_reconnectAttempts == value)
                {
                    return;
                }

                _reconnectAttempts = value;
                OnPropertyChanged("DeviceReconnectAttempts");
            }
        }

        public uint DeviceReconnectWaitTimeSeconds
        {
            get
            {
                return _reconnectWaitTime;
            }
            set
            {
                if (_reconnectWaitTime == value)
                {
                    return;
                }

                _reconnectWaitTime = value;
                OnPropertyChanged("DeviceReconnectWaitTimeSeconds");
            }
        }

        public uint AutoRedialWaitTimeSeconds
        {
            get
            {
                return _autoRedialWaitTimeSeconds;
            }
            set
            {
                if (_autoRedialWaitTimeSeconds == value)
                {
                    return;
                }

                _autoRedialWaitTimeSeconds = value;
                OnPropertyChanged("AutoRedialWaitTimeSeconds");
            }
        }

        public bool IsPowerOn
        {
            get
            {
                return _isPowerOn;
            }

            // Unlike the other setters there is no equality check, so every assignment, even of
            // the current value, raises IsPowerOnChanged and PropertyChanged.
            protected internal set
            {
                // do we really need to check for a change (would there ever be a PWRON command we wouldn't respond to?)
                // would there ever be a PWR 1 when already power (do we need to do something there, or persist it to NVM)?
                _isPowerOn = value;

                if (IsPowerOnChanged != null)
                {
                    IsPowerOnChanged(this, new GenericEventArgs<bool>(_isPowerOn));
                }

                OnPropertyChanged("IsPowerOn");
            }
        }

        public uint PhysicalIndex
        {
            get
            {
                return _physicalIndex;
            }

            // No equality check: each assignment raises PropertyChanged; the constructor assigns
            // it once from the channel index.
            protected internal set
            {
                // no reason to not make this as internal
                _physicalIndex = value;

                OnPropertyChanged("PhysicalIndex");
            }
        }

        public IBluetoothChannel BTChannel
        {
            get
            {
                return _btChannel;
            }

            // Replacing the channel raises only PropertyChanged; PhysicalIndex and the logger name
            // keep the values taken from the constructor's channel.
            set
            {
                _btChannel = value;
                OnPropertyChanged("BTChannel");
            }
        }

        public BluetoothDeviceState BTDeviceState
        {
            get
            {
                return _btDeviceState;
            }

            // Public setter; after the early return on an equal value it logs old and new state
            // before storing, so the log shows each transition.
            set
            {
                if (_btDeviceState == value)
                {
                    return;
                }

                _log.DebugFormat("BTDeviceState changing from {0} to {1}", _btDeviceState, value);

                _btDeviceState = value;
                // The subclass hook runs after the field is stored but before BTDeviceStateChanged
                // and PropertyChanged, so overrides see the new state first and anything they do
                // happens before subscribers are told.
                BTDeviceStateChangeHandler();

                if (BTDeviceStateChanged != null)
                {
                    // BTChannel is dereferenced here whenever there are subscribers, so it must
                    // not be null at that point.
                    BTDeviceStateChanged(this, new BluetoothModuleEventArgs<BluetoothDeviceState>(BTChannel.ChannelIndex, _btDeviceState));
                }

                OnPropertyChanged("BTDeviceState");
            }
        }

        public Version SWVersion
        {
            get
            {
                return _swVersion;
            }
            protected internal set
            {
                // System.Version overloads == to compare components, so assigning a new but equal
                // Version, e.g. 1.2 over 1.2, raises nothing.
                if (_swVersion == value)
                {
                    return;
                }

                _swVersion = value;

                if (SWVersionChanged != null)
                {
                    SWVersionChanged(this, new GenericEventArgs<Version>(_swVersion));
                }

                OnPropertyChanged("SWVersion");
            }
        }

        public Version HWVersion
        {
            get
            {
                return _hwVersion;
            }
            protected internal set
            {
                if (_hwVersion == value)
                {
                    return;
                }

                _hwVersion = value;

                if (HWVersionChanged != null)
                {
                    HWVersionChanged(this, new GenericEventArgs<Version>(_hwVersion));
                }

                OnPropertyChanged("HWVersion");
            }
        }

        public string PIN
        {
            get
            {
                return _pin;
            }
            protected internal set
            {
                // String == compares contents, so reassigning the same text is a no-op, as is
                // assigning null over null.
                if (_pin == value) return;

                _pin = value;

                if (PINChanged != null)
                {
                    PINChanged(this, new GenericEventArgs<string>(_pin));
                }

                OnPropertyChanged("PIN");
            }
        }

        public string BTADDR
        {
            get
            {
                return _btAddr;
            }
            protected internal set
            {
                if (_btAddr == value) return;

                _btAddr = value;

                if (BTADDRChanged != null)
                {
                    BTADDRChanged(this, new GenericEventArgs<string>(_btAddr));
                }

                OnPropertyChanged("BTADDR");
            }
        }

        public string FirmwareName
        {
            get
            {
                return _firmwareName;
            }
            protected internal set
            {
                if (_firmwareName == value) return;

                _firmwareName = value;

                // A changed firmware name triggers RequestSettings before FirmwareNameChanged and
                // PropertyChanged are raised; in this class that call only logs.
                RequestSettings();

                if (FirmwareNameChanged != null)
                {
                    FirmwareNameChanged(this, new GenericEventArgs<string>(_firmwareName));
                }

                OnPropertyChanged("FirmwareName");
            }
        }

        public string Article
        {
            get
            {
                return _article;
            }
            protected internal set
            {
                if (_article == value) return;

                _article = value;

                if (ArticleChanged != null)
                {
                    ArticleChanged(this, new GenericEventArgs<string>(_article));
                }

                OnPropertyChanged("Article");
            }
        }

        public string FCC
        {
            get
            {
                return _fcc;
            }
            protected internal set
            {
                if (_fcc == value) return;

                _fcc = value;

                if (FCCChanged != null)
                {
                    FCCChanged(this, new GenericEventArgs<string>(_fcc));
                }

                OnPropertyChanged("FCC");
            }
        }

        public string QDID
        {
            get
            {
                return _qdid;
            }
            protected internal set
            {
                if (_qdid == value) return;

                _qdid = value;

                if (QDIDChanged != null)
                {
                    QDIDChanged(this, new GenericEventArgs<string>(_qdid));
                }

                OnPropertyChanged("QDID");
            }
        }

        public string AudioInterface
        {
            get
            {
                return _audioInterface;
            }
            protected internal set
            {
                if (_audioInterface == value) return;

                _audioInterface = value;

                if (AudioInterfaceChanged != null)
                {
                    AudioInterfaceChanged(this, new GenericEventArgs<string>(_audioInterface));
                }

                OnPropertyChanged("AudioInterface");
            }
        }

        public string AutoRedialNumber
        {
            get { return _autoRedialNumber; }
            // No equality check: every assignment raises PropertyChanged.
            set
            {
                _autoRedialNumber = value;
                OnPropertyChanged("AutoRedialNumber");
            }
        }

        public bool IsPairing
        {
            get { return _isPairing; }
            // Public setter, unlike the device-reported properties, so outside code can set the
            // pairing state and both pairing events fire.
            set
            {
                if (_isPairing == value) return;

                _isPairing = value;

                // IsPairingChanged is raised first, then Pairing with the same flag wrapped in
                // PairingEventArgs.
                if (IsPairingChanged != null)
                {
                    IsPairingChanged(this, new GenericEventArgs<bool>(_isPairing));
                }

                if (Pairing != null)
                {
                    Pairing(this, new PairingEventArgs(_isPairing));
                }

                OnPropertyChanged("IsPairing");
            }
        }

        /// <summary>
        /// btChannel is dereferenced immediately, so null throws; PhysicalIndex is assigned through
        /// its setter, raising PropertyChanged before _log exists, which that setter does not use.
        /// </summary>
        protected BTModule(IBluetoothChannel btChannel, bool echoDeviceCommands)
        {
            _btChannel = btChannel;
            _echoDeviceCommands = echoDeviceCommands;

            PhysicalIndex   = (uint) _btChannel.ChannelIndex;

            _log = LogManager.GetLogger(string.Format("{0}[{1}]", GetType().Name, btChannel.ChannelIndex));
        }

        /// <summary>
        /// This and the following command methods only log in this class; subclasses override them
        /// to act on the device.
        /// </summary>
        public virtual void PowerOn()
        {
            _log.Debug("PowerOn");
        }

        public virtual void PowerOff()
        {
            _log.Debug("PowerOff");
        }

        public virtual void Reset()
        {
            _log.Debug("Reset");
        }

        public virtual void Hangup()
        {
            _log.Debug("Hangup");
        }

        public virtual void Redial()
        {
            _log.Debug("Redial");
        }

        public virtual void Initialize()
        {
            _log.Debug("Initialize");
        }

        public virtual void AnswerIncomingCall()
        {
            // Logs the Common.WaitBeforeAnswer delay in seconds but neither waits nor answers
            // here.
            _log.DebugFormat("AnswerIncomingCall after {0} seconds", Common.WaitBeforeAnswer.TotalSeconds);
        }

        public virtual void RejectIncomingCall()
        {
            _log.Debug("RejectIncomingCall");
        }

        /// <summary>
        /// format number to dial in the device profile - we will only send the MO msg to the device
        /// </summary>
        /// <param name="numberToDial"></param>
        public virtual void Dial(string numberToDial)
        {
            // The Stopwatch times the body, and the finally block writes the elapsed milliseconds
            // even if logging throws; Debug.WriteLine is compiled only into builds that define
            // DEBUG.
            var stopWatch = Stopwatch.StartNew();
            try
            {
                _log.DebugFormat("Dial({0})", numberToDial);
            }
            finally
            {
                stopWatch.Stop();
                System.Diagnostics.Debug.WriteLine("BTModule.Dial " + stopWatch.ElapsedMilliseconds +"ms");
            }
        }

        public virtual void StartPairing()
        {
            _log.Debug("StartPairing");
        }

        public virtual void StopPairing()
        {
            _log.Debug("StopPairing");
        }

        /// <summary>
        /// Updates Name locally, raising NameChanged and PropertyChanged, before logging; nothing
        /// is sent to the device here.
        /// </summary>
        public virtual void SetName(string name)
        {
            Name = name;
            _log.DebugFormat("SetName({0})", name);
        }

        /// <summary>
        /// Only logs, without the PIN value; PIN itself is left unchanged.
        /// </summary>
        public virtual void SetPIN(string pin)
        {
            _log.Debug("SetPIN");
        }

        public virtual void RequestHFPState()
        {
            _log.Debug("RequestHFPState");
        }

        public virtual void RequestSettings()
        {
            _log.Debug("RequestSettings");
        }

        /// <summary>
        /// Only logs the raw text here; overrides do the parsing.
        /// </summary>
        public virtual void ParseMessage(string message)
        {
            _log.DebugFormat("ParseMessage({0})", message);
        }

        /// <summary>
        /// Only logs here; it does not raise MessageToDevice.
        /// </summary>
        public virtual void SendMessage(string message)
        {
            _log.DebugFormat("SendMessage({0})", message);
        }

        public virtual void ConnectToLastDevice()
        {
            _log.Debug("ConnectToLastDevice");
        }

        public virtual void Disconnect()
        {
            _log.Debug("Disconnect");
        }

        public virtual void TransferCall()
        {
            _log.Debug("TransferCall");
        }

        /// <summary>
        /// Builds a new header per call: channel from PhysicalIndex, UTC time from
        /// SharedCompnentInfo.Instance.NomadDateTimeUtc, GPS fields zeroed with IsGPSValid false,
        /// and TaskID 0.
        /// </summary>
        public MessageHeader GetMessageHeader()
        {
            return new MessageHeader
                 {
                     ChannelIndex = PhysicalIndex,
                     DateTime     = SharedCompnentInfo.Instance.NomadDateTimeUtc,
                     GPSLat       = 0,
                     GPSLon       = 0,
                     IsGPSValid   = false,
                     TaskID       = 0,
                 };
        }

        /// <summary>
        /// Called by subclasses; logs, then fires Ring with EventArgs.Empty if there are
        /// subscribers.
        /// </summary>
        protected void OnRing()
        {
            _log.Debug("OnRing");

            if (Ring != null)
            {
                Ring(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Same pattern as OnRing, firing FatalDeviceError.
        /// </summary>
        protected void OnDeviceError()
        {
            _log.Debug("OnDeviceError");

            if (FatalDeviceError != null)
            {
                FatalDeviceError(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Empty hook called by the BTDeviceState setter after each real change; overrides react to
        /// state transitions here.
        /// </summary>
        protected virtual void BTDeviceStateChangeHandler()
        {
        }

        /// <summary>
        /// Uses the caller's physicalIndex, whereas SendMessageToApp always uses PhysicalIndex;
        /// with no subscribers the message is dropped.
        /// </summary>
        protected void OnBTMessageToDevice(uint physicalIndex, Welsaro.Components.Messages.Message message)
        {
            if (MessageToDevice != null)
            {
                MessageToDevice(this, new MessageEventArgs(physicalIndex, message));
            }
        }

        /// <summary>
        /// Public so other code can push messages to the app; the CCDeviceState setter uses it on
        /// every state change.
        /// </summary>
        public void SendMessageToApp(Welsaro.Components.Messages.Message message)
        {
            if (MessageFromDevice != null)
            {
                MessageFromDevice(this, new MessageEventArgs(PhysicalIndex, message));
            }
        }

        protected void OnDialStatusMessageReceived(HfpDialStatusMessage message)
        {
            if (DialStatusMessageReceived != null)
            {
                DialStatusMessageReceived(this, new GenericEventArgs<HfpDialStatusMessage>(message));
            }
        }

        /// <summary>
        /// Sets CanDial to true unconditionally; it runs on every read of CanDial.
        /// </summary>
        private void CheckCanDeviceDial()
        {
            CanDial = true;
        }

        /// <summary>
        /// True for any state in a call process: set up, active, waiting or on hold. This set
        /// must stay the same as IsPhoneInAnyActiveCallProcess.
        /// </summary>
        public bool NeedsHungUp()
        {
            // Each comparison reads the property again; any value outside these eight gives false.
            return BTDeviceState == BluetoothDeviceState.ACTIVE_CALL_NO_SCO
                || BTDeviceState == BluetoothDeviceState.INCOMING_CALL_ESTABLISH
                || BTDeviceState == BluetoothDeviceState.OUTGOING_CALL_ESTABLISH
                || BTDeviceState == BluetoothDeviceState.THREE_WAY_CALL_ON_HOLD
                || BTDeviceState == BluetoothDeviceState.ACTIVE_CALL_SCO
                || BTDeviceState == BluetoothDeviceState.THREE_WAY_CALL_WAITING
                || BTDeviceState == BluetoothDeviceState.THREE_WAY_MULTI_CALL
                || BTDeviceState == BluetoothDeviceState.INCOMING_CALL_ON_HOLD;
        }
    }

    public static class BTModuleExtensions
    {
        /// <summary>
        /// Extension over the interface, so it works for any IBluetoothModule, not only BTModule
        /// subclasses; it tests the same eight states as NeedsHungUp.
        /// </summary>
        public static bool IsPhoneInAnyActiveCallProcess(this IBluetoothModule iBluetoothModule)
        {
            return iBluetoothModule.BTDeviceState == BluetoothDeviceState.ACTIVE_CALL_NO_SCO
                    || iBluetoothModule.BTDeviceState == BluetoothDeviceState.INCOMING_CALL_ESTABLISH
                    || iBluetoothModule.BTDeviceState == BluetoothDeviceState.OUTGOING_CALL_ESTABLISH
                    || iBluetoothModule.BTDeviceState == BluetoothDeviceState.THREE_WAY_CALL_ON_HOLD
                    || iBluetoothModule.BTDeviceState == BluetoothDeviceState.ACTIVE_CALL_SCO
                    || iBluetoothModule.BTDeviceState == BluetoothDeviceState.THREE_WAY_CALL_WAITING
                    || iBluetoothModule.BTDeviceState == BluetoothDeviceState.THREE_WAY_MULTI_CALL
                    || iBluetoothModule.BTDeviceState == BluetoothDeviceState.INCOMING_CALL_ON_HOLD;

        }
    }
}
