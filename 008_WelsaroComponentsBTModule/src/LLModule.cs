/*
 * Holds the shared state of one land-line channel module and turns each change into notifications.
 * Most setters ignore an unchanged value, store the new one, raise the matching typed event and
 * then PropertyChanged through ViewModelBase; CCDeviceState also sends a
 * CallControlDeviceStateMessage to the app first. Messages leave through two events:
 * SendMessageToApp raises MessageFromDevice and OnBTMessageToDevice raises MessageToDevice, each
 * tagged with a channel index. The virtual commands only log, so subclasses override them, call
 * the base for the log line and then talk to the device. The constructor needs a non-null channel,
 * because PhysicalIndex and the logger name are both taken from its ChannelIndex.
 */
using System;
using System.Diagnostics;
using log4net;
using Welsaro.Components.MVVM;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.Messages;
using Welsaro.Components.Messages.HFP;
using Miroria.Components.Shared;

namespace Welsaro.Components.BTModule
{
    public abstract class LLModule : ViewModelBase, ILandLineModule
    {
        /// <summary>
        /// Assigned as the last step of the constructor; the BTDeviceState setter and every virtual
        /// command log through it.
        /// </summary>
        protected readonly ILog _log;

        /// <summary>
        /// Raised by OnRing with EventArgs.Empty; FatalDeviceError below is raised the same way by
        /// OnDeviceError.
        /// </summary>
        public event EventHandler<EventArgs> Ring;
        public event EventHandler<EventArgs> FatalDeviceError;
        public event EventHandler<GenericEventArgs<CallControlDeviceState>> CCDeviceStateChanged;
        public event EventHandler<GenericEventArgs<bool>> IsPowerOnChanged;
        public event EventHandler<GenericEventArgs<string>> CallerIDChanged;
        public event EventHandler<LandLineModuleEventArgs<LandLineDeviceState>> BTDeviceStateChanged;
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
        /// Raised by OnBTMessageToDevice with whatever index its caller passes; MessageFromDevice
        /// below is raised by SendMessageToApp, always tagged with PhysicalIndex.
        /// </summary>
        public event EventHandler<MessageEventArgs> MessageToDevice;
        public event EventHandler<MessageEventArgs> MessageFromDevice;
        public event EventHandler<LandLineModuleEventArgs<LandLineDeviceState>> LLDeviceStateChanged;
        public event EventHandler<GenericEventArgs<HfpDialStatusMessage>> DialStatusMessageReceived;

        protected string _article;
        protected string _audioInterface;
        protected string _autoRedialNumber;
        /// <summary>
        /// Held in seconds, not milliseconds; a subclass multiplies it by 1000 when it arms its
        /// redial timer.
        /// </summary>
        protected uint _autoRedialWaitTimeSeconds;
        protected string _btAddr;
        protected ILandLineChannel _llChannel;
        protected LandLineDeviceState _btDeviceState;
        protected string _callerID;
        protected bool _canDial;
        protected CallControlDeviceState _ccDeviceState;
        /// <summary>
        /// Set once by the constructor; a subclass reads it to decide whether each command sent to
        /// the device is echoed through MessageToDevice.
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
        protected uint _physicalIndex;
        protected string _pin;
        protected string _qdid;
        /// <summary>
        /// _reconnectAttempts counts tries and _reconnectWaitTime is in seconds; both are set
        /// through DeviceReconnectAttempts and DeviceReconnectWaitTimeSeconds.
        /// </summary>
        protected uint _reconnectAttempts;
        protected uint _reconnectWaitTime;
        protected RemoteDevice _remoteDevice;
        protected Version _swVersion;

        /// <summary>
        /// Plain auto-property with no change notification; nothing here links it to PhysicalIndex
        /// or _physicalIndex.
        /// </summary>
        public uint PhysicalChannelIndex { get; set; }

        public IPhysicalDevice PhysicalDevice { get; set; }

        public CallControlDeviceState CCDeviceState
        {
            get { return _ccDeviceState; }
            // Listeners see a fixed order: the app receives the CallControlDeviceStateMessage
            // through MessageFromDevice before CCDeviceStateChanged and PropertyChanged fire.
            // Assigning the current value again does nothing, so no duplicate message is sent.
            set
            {
                if (_ccDeviceState == value) return;
                _ccDeviceState = value;
                CallControlDeviceStateMessage m = new CallControlDeviceStateMessage(GetMessageHeader(), _ccDeviceState);
                SendMessageToApp(m);
                if (CCDeviceStateChanged != null) CCDeviceStateChanged(this, new GenericEventArgs<CallControlDeviceState>(_ccDeviceState));
                OnPropertyChanged("CCDeviceState");
            }
        }
        public RemoteDevice RemoteDevice
        {
            // Read-only here; a subclass assigns _remoteDevice.
            get { return _remoteDevice; }
        }
        public string Name
        {
            get { return _name; }
            protected internal set
            {
                if (_name == value) return;
                _name = value;
                if (NameChanged != null) NameChanged(this, new GenericEventArgs<string>(_name));
                OnPropertyChanged("Name");
            }
        }
        /// <summary>
        /// Reading CanDial first runs CheckCanDeviceDial, which sets it to true, so the getter
        /// always returns true; the first read after construction also raises
        /// PropertyChanged("CanDial") from inside the getter.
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
            get { return _callerID; }
            protected internal set
            {
                if (_callerID == value) return;
                _callerID = value;
                if (CallerIDChanged != null) CallerIDChanged(this, new GenericEventArgs<string>(_callerID));
                OnPropertyChanged("CallerID");
            }
        }
        /// <summary>
        /// These setting setters only store the value and notify; a subclass reads them when it
        /// reconnects or redials.
        /// </summary>
        public bool IsDeviceReconnectEnabled
        {
            get { return _isDeviceReconnectEnabled; }
            set
            {
                if (_isDeviceReconnectEnabled == value) return;
                _isDeviceReconnectEnabled = value;
                OnPropertyChanged("IsDeviceReconnectEnabled");
            }
        }
        public bool IsAutoRedialEnabled
        {
            get { return _isAutoRedialEnabled; }
            set
            {
                if (_isAutoRedialEnabled == value) return;
                _isAutoRedialEnabled = value;
                OnPropertyChanged("IsAutoRedialEnabled");
            }
        }
        /// <summary>
        /// Plain auto-property: no backing field and no PropertyChanged, unlike the settings around
        /// it.
        /// </summary>
        public bool IsAutoAnswerEnabled { get; set; }
        public uint DeviceReconnectAttempts
        {
            get { return _reconnectAttempts; }
            set
            {
                if (_reconnectAttempts == value) return;
                _reconnectAttempts = value;
                OnPropertyChanged("DeviceReconnectAttempts");
            }
        }
        public uint DeviceReconnectWaitTimeSeconds
        {
            get { return _reconnectWaitTime; }
            set
            {
                if (_reconnectWaitTime == value) return;
                _reconnectWaitTime = value;
                OnPropertyChanged("DeviceReconnectWaitTimeSeconds");
            }
        }
        public uint AutoRedialWaitTimeSeconds
        {
            get { return _autoRedialWaitTimeSeconds; }
            set
            {
                if (_autoRedialWaitTimeSeconds == value) return;
                _autoRedialWaitTimeSeconds = value;
                OnPropertyChanged("AutoRedialWaitTimeSeconds");
            }
        }
        public bool IsPowerOn
        {
            get { return _isPowerOn; }
            // No equality check here: every assignment, even of the current value, raises
            // IsPowerOnChanged and PropertyChanged, so a subclass that sets it on each state
            // change notifies listeners each time.
            protected internal set
            {
                _isPowerOn = value;
                if (IsPowerOnChanged != null) IsPowerOnChanged(this, new GenericEventArgs<bool>(_isPowerOn));
                OnPropertyChanged("IsPowerOn");
            }
        }
        public uint PhysicalIndex
        {
            get { return _physicalIndex; }
            // Also notifies on every assignment; the value stamps every MessageHeader and every
            // SendMessageToApp event.
            protected internal set
            {
                _physicalIndex = value;
                OnPropertyChanged("PhysicalIndex");
            }
        }
        public ILandLineChannel LLChannel
        {
            get { return _llChannel; }
            // Replacing the channel later does not update PhysicalIndex or the logger name, which
            // were both taken from the first channel in the constructor.
            set
            {
                _llChannel = value;
                OnPropertyChanged("LLChannel");
            }
        }
        /// <summary>
        /// This only logs and raises events; the reaction to a new state belongs to subclasses such
        /// as WelsaroBTModule.BTDeviceStateChangeHandler.
        /// </summary>
        public LandLineDeviceState BTDeviceState
        {
            get { return _btDeviceState; }
            set
            {
                if (_btDeviceState == value) return;
                _log.DebugFormat("BTDeviceState changing from {0} to {1}", _btDeviceState, value);
                _btDeviceState = value;
                // The event carries LLChannel.ChannelIndex rather than PhysicalIndex, and
                // LLChannel is only read when someone has subscribed.
                if (BTDeviceStateChanged != null) BTDeviceStateChanged(this, new LandLineModuleEventArgs<LandLineDeviceState>(LLChannel.ChannelIndex, _btDeviceState));
                OnPropertyChanged("BTDeviceState");
            }
        }
        public Version SWVersion
        {
            get { return _swVersion; }
            protected internal set
            {
                if (_swVersion == value) return;
                _swVersion = value;
                if (SWVersionChanged != null) SWVersionChanged(this, new GenericEventArgs<Version>(_swVersion));
                OnPropertyChanged("SWVersion");
            }
        }
        public Version HWVersion
        {
            get { return _hwVersion; }
            protected internal set
            {
                if (_hwVersion == value) return;
                _hwVersion = value;
                if (HWVersionChanged != null) HWVersionChanged(this, new GenericEventArgs<Version>(_hwVersion));
                OnPropertyChanged("HWVersion");
            }
        }
        /// <summary>
        /// Plain auto-property kept apart from BTDeviceState; setting it raises neither
        /// LLDeviceStateChanged nor PropertyChanged.
        /// </summary>
        public LandLineDeviceState LLDeviceState { get; set; }

        protected LLModule(ILandLineChannel llChannel, bool echoDeviceCommands)
        {
            // LLChannel is assigned before PhysicalIndex because the index is copied from its
            // ChannelIndex; a null llChannel therefore fails with a NullReferenceException on the
            // next line, before any logger exists.
            LLChannel = llChannel;
            _echoDeviceCommands = echoDeviceCommands;
            PhysicalIndex = (uint) LLChannel.ChannelIndex;
            // The logger name carries the channel, for example "WelsaroBTModule[2]" for channel
            // index 2, so the log lines of several modules can be told apart.
            _log = LogManager.GetLogger(string.Format("{0}[{1}]", GetType().Name, llChannel.ChannelIndex));
        }
        /// <summary>
        /// Each virtual command only writes its name to the log; a subclass override calls the base
        /// first and then sends the matching device command.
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
            // Only logs the configured delay in seconds; it does not wait, so any delay before
            // answering is left to the override.
            _log.DebugFormat("AnswerIncomingCall after {0} seconds", Common.WaitBeforeAnswer.TotalSeconds);
        }
        public virtual void RejectIncomingCall()
        {
            _log.Debug("RejectIncomingCall");
        }
        public virtual void Dial(string numberToDial)
        {
            // The stopwatch times only the log call in the try block; the finally block reports
            // the elapsed milliseconds through Debug.WriteLine, whose calls are compiled in only
            // for DEBUG builds.
            var stopwatch = Stopwatch.StartNew();
            try
            {
                _log.DebugFormat("Dial({0})", numberToDial);
            }
            finally
            {
                stopwatch.Stop();
                Debug.WriteLine("LLModule.Dial " + stopwatch.ElapsedMilliseconds + "ms");
            }
        }
        public virtual void SetName(string name)
        {
            // Assigning Name raises NameChanged and PropertyChanged before the log line; an
            // unchanged name raises nothing.
            Name = name;
            _log.DebugFormat("SetName({0})", name);
        }
        public MessageHeader GetMessageHeader()
        {
            // Every header carries this module's PhysicalIndex and the shared UTC time; GPS is
            // always reported as invalid at 0,0 and the task ID as 0.
            return new MessageHeader
            {
                ChannelIndex = PhysicalIndex,
                DateTime = SharedCompnentInfo.Instance.NomadDateTimeUtc,
                GPSLat = 0.0,
                GPSLon = 0.0,
                IsGPSValid = false,
                TaskID = 0
            };
        }
        protected void OnRing()
        {
            _log.Debug("OnRing");
            if (Ring != null) Ring(this, EventArgs.Empty);
        }
        protected void OnDeviceError()
        {
            _log.Debug("OnDeviceError");
            if (FatalDeviceError != null) FatalDeviceError(this, EventArgs.Empty);
        }
        protected void OnBTMessageToDevice(uint physicalIndex, Welsaro.Components.Messages.Message message)
        {
            // Unlike SendMessageToApp, the caller chooses the index; with no subscriber the
            // message is dropped.
            if (MessageToDevice != null) MessageToDevice(this, new MessageEventArgs(physicalIndex, message));
        }
        public void SendMessageToApp(Welsaro.Components.Messages.Message message)
        {
            // Used by the CCDeviceState setter and by subclasses; when nobody subscribes to
            // MessageFromDevice the message goes nowhere.
            if (MessageFromDevice != null) MessageFromDevice(this, new MessageEventArgs(PhysicalIndex, message));
        }
        private void CheckCanDeviceDial()
        {
            CanDial = true;
        }
    }
}
