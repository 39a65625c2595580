/*
 * Drives one F2M Bluetooth module over a text command channel and mirrors its replies as bindable
 * properties, events and messages. Received lines go to a ParserMessageController, whose
 * MessageParser raises typed events. The handlers here update properties or RemoteDevice and
 * republish each reply as a Message through MessageFromDevice. Commands leave as plain strings
 * through the DeviceMessageController, and outgoing lines are echoed back as messages only when
 * echoDeviceCommands was set. The link state reported by the device drives the call-control state,
 * CanDial, remote-device resets and reconnects. Hangup, reconnect and power-on sequences run on
 * worker threads that poll those state fields.
 */
namespace Welsaro.Components.F2M
{
    using System;
    using System.Reactive.Concurrency;
    using System.Threading;
    using log4net;
    using Welsaro.Components.Messages;
    using Welsaro.Components.Messages.HFP;
    using Welsaro.Components.MVVM;
    using Welsaro.Components.TaskFramework.Devices;
    using Miroria.Components.Shared;

    public partial class F2MDevice : ViewModelBase, IBluetoothModule
    {
        /// <summary>
        /// Upper bound on the repeated DO HANGUP commands that InitiateHangupRequestSequence sends
        /// after the first one from Hangup.
        /// </summary>
        private const int HANGUP_REQUEST_ATTEMPTS = 5;
        /// <summary>
        /// Pause after each settings request. The 17 common requests add about 85 ms, and WAG
        /// firmware adds 10 ms more for its two extra requests.
        /// </summary>
        private const int SETTING_REQUEST_DELAY_MS = 5;
        /// <summary>
        /// When true, each line the channel reports as sent is republished through MessageToDevice;
        /// when false, outgoing lines are only logged.
        /// </summary>
        private readonly bool _echoDeviceCommands;

        private string _article;
        private string _audioInterface;
        private string _autoRedialNumber;
        /// <summary>
        /// One-shot: AutoRedialTimerCallback disposes it and sets it to null when it fires.
        /// </summary>
        private Timer _autoRedialTimer;
        private uint _autoRedialWaitTimeSeconds;
        private string _btAddr;
        private IBluetoothChannel _btChannel;
        /// <summary>
        /// The hangup worker reads this field directly rather than through the property. Writes go
        /// through BTDeviceState so the state handler and events run.
        /// </summary>
        private BluetoothDeviceState _btDeviceState;
        private string _callerID;
        private bool _canDial;
        private CallControlDeviceState _ccDeviceState;
        private DeviceMessageController _deviceMessageController;
        private string _fcc;
        /// <summary>
        /// Set only by the FirmwareName setter. RequestSettings acts only on WAG or WAH, and the
        /// power and auto-feature handlers act only on WAH.
        /// </summary>
        private F2MFirmware _firmware;
        private string _firmwareName;
        /// <summary>
        /// Set on reaching CONNECTED and cleared by InitiateReconnect, so a reconnect starts only
        /// for a link that was connected since the last READY.
        /// </summary>
        private bool _hasBeenConnected;
        private Version _hwVersion;
        private bool _isAutoRedialEnabled;
        private bool _isDeviceReconnectEnabled;
        /// <summary>
        /// While a hangup worker runs, another Hangup call still sends one DO HANGUP but starts no
        /// second worker.
        /// </summary>
        private bool _isHangupSequenceRunning;
        private bool _isPairing;
        private bool _isPowerOn;
        /// <summary>
        /// Same one-worker guard for ReconnectToLastDevice, cleared when that worker ends.
        /// </summary>
        private bool _isReconnectSequenceRunning;
        private string _name;
        private MessageParser _parser;
        private ParserMessageController _parserMessageController;
        private uint _physicalIndex;
        private string _pin;
        private string _qdid;
        /// <summary>
        /// Attempt count, read by the reconnect worker at every loop test, so a change applies even
        /// to a sequence already running.
        /// </summary>
        private uint _reconnectAttempts;
        /// <summary>
        /// Seconds between reconnect attempts, read on each pass of the reconnect loop.
        /// </summary>
        private uint _reconnectWaitTime;
        /// <summary>
        /// Created once in the constructor and reset in place by InitializeRemoteDevice; the
        /// RemoteDevice property exposes this same instance.
        /// </summary>
        private RemoteDevice _remoteDevice;
        private Version _swVersion;

        public string AutoRedialNumber
        {
            get { return _autoRedialNumber; }
            set
            {
                _autoRedialNumber = value;
                OnPropertyChanged("AutoRedialNumber");
            }
        }

        public BluetoothDeviceState BTDeviceState
        {
            get { return _btDeviceState; }
            private set
            {
                // A repeated report of the same state stops here. The state handlers still publish
                // a BluetoothDeviceStateMessage for every report.
                if (_btDeviceState == value) { return; }

                // The field changes first; BTDeviceStateChangeHandler may then move CCDeviceState,
                // which raises its own message and events. Only after that do BTDeviceStateChanged
                // and PropertyChanged fire, so listeners see the call-control change before the
                // Bluetooth one.
                _btDeviceState = value;
                BTDeviceStateChangeHandler();

                if (BTDeviceStateChanged != null)
                {
                    // The event carries BTChannel.ChannelIndex, the number the constructor copied
                    // into PhysicalIndex, unless BTChannel has been replaced since.
                    BTDeviceStateChanged(this, new BluetoothModuleEventArgs<BluetoothDeviceState>(BTChannel.ChannelIndex, _btDeviceState));
                }

                OnPropertyChanged("BTDeviceState");
            }
        }

        public IBluetoothChannel BTChannel
        {
            get { return _btChannel; }
            // Replacing the channel does not move the channel event subscriptions or the
            // DeviceMessageController; both stay bound to the channel passed to the constructor.
            set { _btChannel = value; OnPropertyChanged("BTChannel"); }
        }

        public event EventHandler<EventArgs> Ring;
        public event EventHandler<EventArgs> FatalDeviceError;
        public event EventHandler<BluetoothModuleEventArgs<BluetoothDeviceState>> BTDeviceStateChanged;
        protected ILog LogTo { get; private set; }

        // Fires when the device state is updated
        public CallControlDeviceState CCDeviceState
        {
            get { return _ccDeviceState; }
            private set
            {
                if (_ccDeviceState == value) { return; }
                _ccDeviceState = value;

                // emit CC message when state changes
                var callControlDeviceStateMessage = new CallControlDeviceStateMessage(GetMessageHeader(), _ccDeviceState);

                // The state message goes out through MessageFromDevice before CanDial is
                // recomputed and before CCDeviceStateChanged fires.
                OnBTMessageFromDevice(PhysicalIndex, callControlDeviceStateMessage);

                // Needed here as well as in the Bluetooth handler, because that handler checks
                // before it changes CCDeviceState. On CONNECTED, for example, its check still sees
                // NOT_READY and gives false; only this call, made after call control becomes
                // READY, sets CanDial true.
                CheckCanDeviceDial();

                if (CCDeviceStateChanged != null)
                {
                    CCDeviceStateChanged(this, new GenericEventArgs<CallControlDeviceState>(_ccDeviceState));
                }

                OnPropertyChanged("CCDeviceState");
            }
        }

        public event EventHandler<GenericEventArgs<CallControlDeviceState>> CCDeviceStateChanged;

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
        public event EventHandler<GenericEventArgs<string>> CallerIDChanged;
        public event EventHandler<GenericEventArgs<bool>> IsPowerOnChanged;
        public event EventHandler<GenericEventArgs<bool>> IsPairingChanged;
        public event EventHandler<GenericEventArgs<HfpDialStatusMessage>> DialStatusMessageReceived;
        public event EventHandler<PairingEventArgs> Pairing;

        public RemoteDevice RemoteDevice
        {
            get { return _remoteDevice; }
        }

        public string Name
        {
            get { return _name; }
            private set
            {
                if (_name == value) { return; }
                _name = value;

                if (NameChanged != null)
                {
                    NameChanged(this, new GenericEventArgs<string>(_name));
                }

                OnPropertyChanged("Name");
            }
        }

        public string PIN
        {
            get { return _pin; }
            private set
            {
                if (_pin == value) { return; }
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
            get { return _btAddr; }
            private set
            {
                if (_btAddr == value) { return; }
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
            get { return _firmwareName; }
            private set
            {
                if (_firmwareName == value) { return; }
                _firmwareName = value;

                // Matching ignores case. A name containing neither word leaves _firmware as it
                // was, so RequestSettings then sends nothing unless an earlier name had set it.
                if (_firmwareName.ToUpper().Contains("GATEWAY"))
                {
                    _firmware = F2MFirmware.WAG;
                }
                else if (_firmwareName.ToUpper().Contains("HEADSET"))
                {
                    _firmware = F2MFirmware.WAH;
                }

                // RequestSettings runs synchronously on the thread that delivered the reply and
                // sleeps about 85 to 95 ms. Its list includes GET FIRMWARE; when that reply
                // repeats the same name, the equality check above stops the setter, so settings
                // are not requested again.
                RequestSettings();

                if (FirmwareNameChanged != null)
                {
                    FirmwareNameChanged(this, new GenericEventArgs<string>(_firmwareName));
                }

                OnPropertyChanged("FirmwareName");
            }
        }

        public Version SWVersion
        {
            get { return _swVersion; }
            private set
            {
                if (_swVersion == value) { return; }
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
            get { return _hwVersion; }
            private set
            {
                if (_hwVersion == value) { return; }
                _hwVersion = value;

                if (HWVersionChanged != null)
                {
                    HWVersionChanged(this, new GenericEventArgs<Version>(_hwVersion));
                }

                OnPropertyChanged("HWVersion");
            }
        }

        public string AudioInterface
        {
            get { return _audioInterface; }
            private set
            {
                if (_audioInterface == value) { return; }
                _audioInterface = value;

                if (AudioInterfaceChanged != null)
                {
                    AudioInterfaceChanged(this, new GenericEventArgs<string>(_audioInterface));
                }

                OnPropertyChanged("AudioInterface");
            }
        }

        public string Article
        {
            get { return _article; }
            private set
            {
                if (_article == value) { return; }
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
            get { return _fcc; }
            private set
            {
                if (_fcc == value) { return; }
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
            get { return _qdid; }
            private set
            {
                if (_qdid == value) { return; }
                _qdid = value;

                if (QDIDChanged != null)
                {
                    QDIDChanged(this, new GenericEventArgs<string>(_qdid));
                }

                OnPropertyChanged("QDID");
            }
        }

        public string CallerID
        {
            get { return _callerID; }
            private set
            {
                if (_callerID == value) { return; }

                _callerID = value;

                if (CallerIDChanged != null)
                {
                    CallerIDChanged(this, new GenericEventArgs<string>(_callerID));
                }

                OnPropertyChanged("CallerID");
            }
        }

        public uint PhysicalIndex
        {
            get { return _physicalIndex; }
            // Unlike the other setters, this one raises PropertyChanged even when the value is
            // unchanged.
            private set { _physicalIndex = value; OnPropertyChanged("PhysicalIndex"); }
        }

        public bool IsPowerOn
        {
            get { return _isPowerOn; }
            private set
            {
                if (_isPowerOn == value) { return; }

                _isPowerOn = value;

                if (IsPowerOnChanged != null)
                {
                    IsPowerOnChanged(this, new GenericEventArgs<bool>(_isPowerOn));
                }

                OnPropertyChanged("IsPowerOn");
            }
        }

        public bool IsPairing
        {
            get { return _isPairing; }
            private set
            {
                if (_isPairing == value) { return; }

                _isPairing = value;

                if (IsPairingChanged != null)
                {
                    IsPairingChanged(this, new GenericEventArgs<bool>(_isPairing));
                }

                // Each change raises two events: IsPairingChanged with the bool, then Pairing with
                // PairingEventArgs.
                if (Pairing != null)
                {
                    Pairing(this, new PairingEventArgs(_isPairing));
                }

                OnPropertyChanged("IsPairing");
            }
        }

        /// <summary>
        /// Set only by CheckCanDeviceDial. It is true only while the link is CONNECTED and call
        /// control is READY, and false in every other combination.
        /// </summary>
        public bool CanDial
        {
            get
            {
                return _canDial;
            }
            private set
            {
                if (_canDial == value) { return; }

                _canDial = value;
                OnPropertyChanged("CanDial");
            }
        }

        public bool IsAutoAnswerEnabled { get; set; }

        /// <summary>
        /// A value of 0 makes the reconnect worker send no DO CONNECT HFP at all. If the link is
        /// still READY after the 2 s start wait, FatalDeviceError fires.
        /// </summary>
        public uint DeviceReconnectAttempts
        {
            get
            {
                return _reconnectAttempts;
            }
            set
            {
                if (_reconnectAttempts == value) { return; }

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
                if (_reconnectWaitTime == value) { return; }

                _reconnectWaitTime = value;
                OnPropertyChanged("DeviceReconnectWaitTimeSeconds");
            }
        }

        /// <summary>
        /// Checked only when READY is reached after a connection. Turning it off does not stop a
        /// reconnect worker that is already running.
        /// </summary>
        public bool IsDeviceReconnectEnabled
        {
            get
            {
                return _isDeviceReconnectEnabled;
            }
            set
            {
                if (_isDeviceReconnectEnabled == value) { return; }

                _isDeviceReconnectEnabled = value;
                OnPropertyChanged("IsDeviceReconnectEnabled");
            }
        }

        /// <summary>
        /// Read by AutoRedialTimerCallback when the timer fires, not when the timer is armed.
        /// </summary>
        public bool IsAutoRedialEnabled
        {
            get
            {
                return _isAutoRedialEnabled;
            }
            set
            {
                if (_isAutoRedialEnabled == value) { return; }

                _isAutoRedialEnabled = value;
                OnPropertyChanged("IsAutoRedialEnabled");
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
                if (_autoRedialWaitTimeSeconds == value) { return; }

                _autoRedialWaitTimeSeconds = value;
                OnPropertyChanged("AutoRedialWaitTimeSeconds");
            }
        }

        /// <summary>
        /// btChannel is used at once: its ChannelIndex is read, and InitDeviceMessageController
        /// hands it to the DeviceMessageController. So _btChannel is set before the controllers are
        /// built, and a null channel fails on the ChannelIndex read.
        /// </summary>
        public F2MDevice(IBluetoothChannel btChannel, bool echoDeviceCommands)
        {
            _btChannel = btChannel;
            PhysicalIndex = (uint)_btChannel.ChannelIndex;
            _echoDeviceCommands = echoDeviceCommands;

            InitParserMessageController();
            InitDeviceMessageController();

            // Channel events are hooked only after both controllers exist, because
            // OnMessageFromChannel forwards straight into the parser controller.
            _btChannel.MessageFromChannel += OnMessageFromChannel;
            _btChannel.MessageToChannel += OnMessageToChannel;

            _remoteDevice = new RemoteDevice();

            // Defaults are auto-redial off with a 10 s wait. Reconnect attempts and wait time stay
            // 0 until set.
            IsAutoRedialEnabled = false;
            AutoRedialWaitTimeSeconds = 10;

            LogTo = LogManager.GetLogger(string.Format("{0} ", GetType()));
        }

        /// <summary>
        /// Feeds a line into the same parser path that channel input takes, so the same handlers
        /// and messages follow, but without the debug log of OnMessageFromChannel.
        /// </summary>
        public void ParseMessage(string message)
        {
            _parserMessageController.SendMessage(message);
        }

        /// <summary>
        /// Only forwards to the device controller, so calling this and calling
        /// _deviceMessageController.SendMessage directly send identically.
        /// </summary>
        public void SendMessage(string message)
        {
            _deviceMessageController.SendMessage(message);
        }

        /// <summary>
        /// Before a recognised firmware name has been seen, this does nothing. WAG sends DO POWER
        /// AG, the common list, role and hardware; WAH sends DO POWER ON and the common list. The
        /// caller's thread sleeps 5 ms after each request.
        /// </summary>
        public void RequestSettings()
        {
            if (_firmware == F2MFirmware.WAG)
            {
                RequestWAGSettings();
            }
            else if (_firmware == F2MFirmware.WAH)
            {
                RequestWAHSettings();
            }
        }

        public void Disconnect()
        {
            _deviceMessageController.SendMessage("DO DISCONNECT HFP");
        }

        public void ConnectToLastDevice()
        {
            _deviceMessageController.SendMessage("DO CONNECT HFP");
        }

        public void RequestHFPState()
        {
            _deviceMessageController.SendMessage("GET STATE HFP");
        }

        /// <summary>
        /// IsPairing changes only when a pair event comes back from the device. A second call
        /// before that arrives therefore sends DO PAIR ON again.
        /// </summary>
        public void StartPairing()
        {
            if (!IsPairing)
            {
                _deviceMessageController.SendMessage("DO PAIR ON");
            }
        }

        public void StopPairing()
        {
            if (IsPairing)
            {
                _deviceMessageController.SendMessage("DO PAIR OFF");
            }
        }

        /// <summary>
        /// Name is not set here; it changes only when the device answers the following GET NAME.
        /// Until then Name keeps its old value, so a repeated call with the same new name resends
        /// both commands.
        /// </summary>
        public void SetName(string name)
        {
            if (Name == name) { return; }

            _deviceMessageController.SendMessage("SET NAME " + name);
            _deviceMessageController.SendMessage("GET NAME");
        }

        /// <summary>
        /// Same send-then-read pattern as SetName, skipped only when the value equals the current
        /// PIN.
        /// </summary>
        public void SetPIN(string pin)
        {
            if (PIN == pin) { return; }

            _deviceMessageController.SendMessage("SET PIN " + pin);
            _deviceMessageController.SendMessage("GET PIN");
        }

        public void PowerOn()
        {
            // With a known firmware name, GATEWAY sends DO POWER AG, HEADSET sends DO POWER ON,
            // and any other name sends nothing.
            if (!string.IsNullOrEmpty(FirmwareName))
            {
                if (FirmwareName.Contains("GATEWAY"))
                {
                    SendMessage("DO POWER AG");
                }
                else if (FirmwareName.Contains("HEADSET"))
                {
                    SendMessage("DO POWER ON");
                }
            }
            else
            {
                // No name yet: the worker waits 3 s and asks for firmware and version. The
                // firmware reply then sets FirmwareName, whose setter calls RequestSettings, and
                // that sends the power command for the detected type.
                ThreadPools.QueueUserWorkItem(StartPowerOnSequence);
            }
        }

        public void PowerOff()
        {
            _deviceMessageController.SendMessage("DO POWER OFF");
        }

        public void Reset()
        {
            _deviceMessageController.SendMessage("DO RESET");
        }

        public void AnswerIncomingCall()
        {
            // The answer is delayed by Common.WaitBeforeAnswer through Rx's
            // CurrentThreadScheduler, which runs the delayed action on the calling thread.
            Scheduler.Schedule(CurrentThreadScheduler.Instance, Common.WaitBeforeAnswer, () =>
                                                                                                {
                                                                                                    _deviceMessageController.SendMessage("DO ANSWER");
                                                                                                });
        }

        public void TransferCall()
        {
            _deviceMessageController.SendMessage("DO TRANSFER");
        }

        public void RejectIncomingCall()
        {
            _deviceMessageController.SendMessage("DO REJECT");
        }

        public void Dial(string numberToDial)
        {
            _deviceMessageController.SendMessage("DO CALL NUMBER " + numberToDial);
        }

        public void Hangup()
        {
            // The first DO HANGUP goes out on every call; only the follow-up worker is limited to
            // one at a time.
            _deviceMessageController.SendMessage("DO HANGUP");

            if (_isHangupSequenceRunning) return;

            _isHangupSequenceRunning = true;
            ThreadPools.QueueUserWorkItem(InitiateHangupRequestSequence);
        }

        public void Redial()
        {
            _deviceMessageController.SendMessage("DO CALL LAST");
        }

        public void Initialize()
        {
            // InitializeThread waits 2 s, then sends DO POWER ON whatever the firmware type, and
            // GET FIRMWARE. The firmware reply then starts the settings requests through
            // FirmwareName.
            ThreadPools.QueueUserWorkItem(InitializeThread);
        }

        private void InitializeThread(Object data)
        {
            Thread.Sleep(2000);
            _deviceMessageController.SendMessage("DO POWER ON");
            SendMessage("GET FIRMWARE");
        }

        private void CheckCanDeviceDial()
        {
            if (BTDeviceState != BluetoothDeviceState.CONNECTED)
            {
                CanDial = false;
                return;
            }

            if (CCDeviceState != CallControlDeviceState.READY)
            {
                CanDial = false;
                return;
            }

            CanDial = true;
        }

        private void BTDeviceStateChangeHandler()
        {
            CheckCanDeviceDial();

            // Maps each Bluetooth state to a call-control state and side effects. Example:
            // CONNECTED gives READY and marks _hasBeenConnected; a later READY resets RemoteDevice
            // and may start a reconnect.
            switch (BTDeviceState)
            {
                case BluetoothDeviceState.INITIALIZING:
                    // Setting false then true lets listeners see a power-on change even when
                    // IsPowerOn was already true. If it was false, only the change to true fires.
                    IsPowerOn = false;
                    IsPowerOn = true;
                    CCDeviceState = CallControlDeviceState.NOT_READY;
                    break;
                case BluetoothDeviceState.READY:
                    CCDeviceState = CallControlDeviceState.NOT_READY;
                    InitializeRemoteDevice();
                    // InitializeRemoteDevice runs before InitiateReconnect, so data of the lost
                    // remote device is cleared before any reconnect attempt.
                    InitiateReconnect();
                    break;

                case BluetoothDeviceState.CONNECTING:
                    CCDeviceState = CallControlDeviceState.NOT_READY;
                    InitializeRemoteDevice();
                    break;

                case BluetoothDeviceState.CONNECTED:
                    CCDeviceState = CallControlDeviceState.READY;
                    _hasBeenConnected = true;
                    break;

                case BluetoothDeviceState.OUTGOING_CALL_ESTABLISH:
                    CCDeviceState = CallControlDeviceState.DIALING;
                    break;
                case BluetoothDeviceState.INCOMING_CALL_ESTABLISH:
                    CCDeviceState = CallControlDeviceState.RINGING;
                    // Ring also fires on each RING event from the parser, so one incoming call can
                    // raise Ring more than once.
                    OnRing();
                    break;

                case BluetoothDeviceState.ACTIVE_CALL_SCO:
                case BluetoothDeviceState.ACTIVE_CALL_NO_SCO:
                case BluetoothDeviceState.THREE_WAY_CALL_WAITING:
                case BluetoothDeviceState.THREE_WAY_MULTI_CALL:
                case BluetoothDeviceState.THREE_WAY_CALL_ON_HOLD:
                // Any value not listed above counts as an active call, including numbers outside
                // the enum that the state handlers may cast in.
                default:
                    CCDeviceState = CallControlDeviceState.ACTIVE_CALL;
                    break;
            }
        }

        private void InitializeRemoteDevice()
        {
            // Resets the fields in place; SubscriberNumber becomes "N/A" rather than empty.
            if (_remoteDevice == null) { return; }

            _remoteDevice.BatteryLevel = 0;
            _remoteDevice.DeviceID = string.Empty;
            _remoteDevice.Name = string.Empty;
            _remoteDevice.SignalStrength = 0;
            _remoteDevice.SubscriberNumber = "N/A";
        }

        /// <summary>
        /// Called only from OnMessageToChannel, and only when echoing is on.
        /// </summary>
        private void OnBTMessageToDevice(uint physicalIndex, Welsaro.Components.Messages.Message message)
        {
            if (MessageToDevice != null)
            {
                MessageToDevice(this, new MessageEventArgs(physicalIndex, message));
            }
        }

        /// <summary>
        /// Common exit for incoming messages: the typed handlers, the CCDeviceState setter and the
        /// unknown-line handler all publish here with PhysicalIndex.
        /// </summary>
        private void OnBTMessageFromDevice(uint physicalIndex, Welsaro.Components.Messages.Message message)
        {
            if (MessageFromDevice != null)
            {
                MessageFromDevice(this, new MessageEventArgs(physicalIndex, message));
            }
        }

        private void InitiateReconnect()
        {
            if (!_hasBeenConnected) { return; }
            // The flag is cleared before the enabled check, so a disconnect seen while reconnect
            // is off is used up. Example: CONNECTED, then READY with reconnect on, starts one
            // worker; a second READY without a new CONNECTED starts nothing.
            _hasBeenConnected = false; 

            if (!IsDeviceReconnectEnabled) { return; }

            if (_isReconnectSequenceRunning) { return; }

            _isReconnectSequenceRunning = true;

            ThreadPools.QueueUserWorkItem(ReconnectToLastDevice);
        }

        private void ReconnectToLastDevice(Object data)
        {
            int attemptIndex = 0;
            // State is re-checked before each attempt, so the loop ends early once the link leaves
            // READY. For example, 3 attempts with a 5 s wait take at most 2 + 15 s.
            Thread.Sleep(2000);

            while (attemptIndex++ < _reconnectAttempts &&  BTDeviceState == BluetoothDeviceState.READY)
            {
                _deviceMessageController.SendMessage("DO CONNECT HFP");
                // The wait is read as seconds on each pass: 5 gives 5000 ms, and 0 sends the
                // attempts back to back.
                Thread.Sleep((int)_reconnectWaitTime * 1000);
            }

            _isReconnectSequenceRunning = false;
            // Only a link still in READY counts as failure; any other state at this point,
            // including CONNECTING, raises nothing.
            if (BTDeviceState == BluetoothDeviceState.READY)
            {
                OnDeviceError();
            }
        }

        private MessageHeader GetMessageHeader()
        {
            // Each message gets a fresh header stamped with PhysicalIndex and the shared clock;
            // the GPS and task fields are fixed at zero and GPS is marked invalid.
            return new MessageHeader()
            {
                ChannelIndex = PhysicalIndex,
                DateTime = SharedCompnentInfo.Instance.NomadDateTimeUtc,
                GPSLat = 0,
                GPSLon = 0,
                IsGPSValid = false,
                TaskID = 0
            };
        }

        private void RequestWAGSettings()
        {
            // SendMessage and _deviceMessageController.SendMessage take the same path, so the
            // power command goes first, then the common list, then role and hardware.
            SendMessage("DO POWER AG");
            RequestCommonSettings();

            _deviceMessageController.SendMessage("GET ROLE HFP");
            Thread.Sleep(SETTING_REQUEST_DELAY_MS);

            _deviceMessageController.SendMessage("GET HARDWARE");
            Thread.Sleep(SETTING_REQUEST_DELAY_MS);
        }

        private void RequestWAHSettings()
        {
            SendMessage("DO POWER ON");
            RequestCommonSettings();
        }

        /// <summary>
        /// Sends 17 requests, each followed by a 5 ms pause. Replies return through the parser to
        /// the matching handlers, where the GET FIRMWARE, GET POWER and GET AUTOFEATURES answers
        /// can lead to further commands.
        /// </summary>
        private void RequestCommonSettings()
        {
            _deviceMessageController.SendMessage("GET SWVERSION");
            Thread.Sleep(SETTING_REQUEST_DELAY_MS);

            _deviceMessageController.SendMessage("GET NAME");
            Thread.Sleep(SETTING_REQUEST_DELAY_MS);

            _deviceMessageController.SendMessage("GET ADDR");
            Thread.Sleep(SETTING_REQUEST_DELAY_MS);

            _deviceMessageController.SendMessage("GET ARTICLE");
            Thread.Sleep(SETTING_REQUEST_DELAY_MS);

            _deviceMessageController.SendMessage("GET AUTOFEATURES");
            Thread.Sleep(SETTING_REQUEST_DELAY_MS);

            _deviceMessageController.SendMessage("GET BATTERY");
            Thread.Sleep(SETTING_REQUEST_DELAY_MS);

            _deviceMessageController.SendMessage("GET FCC");
            Thread.Sleep(SETTING_REQUEST_DELAY_MS);

            _deviceMessageController.SendMessage("GET FIRMWARE");
            Thread.Sleep(SETTING_REQUEST_DELAY_MS);

            _deviceMessageController.SendMessage("GET HWVERSION");
            Thread.Sleep(SETTING_REQUEST_DELAY_MS);

            _deviceMessageController.SendMessage("GET PIN");
            Thread.Sleep(SETTING_REQUEST_DELAY_MS);

            _deviceMessageController.SendMessage("GET POWER");
            Thread.Sleep(SETTING_REQUEST_DELAY_MS);

            _deviceMessageController.SendMessage("GET QDID");
            Thread.Sleep(SETTING_REQUEST_DELAY_MS);

            _deviceMessageController.SendMessage("GET STATE HFP");
            Thread.Sleep(SETTING_REQUEST_DELAY_MS);

            _deviceMessageController.SendMessage("GET SWVERSION");
            Thread.Sleep(SETTING_REQUEST_DELAY_MS);

            _deviceMessageController.SendMessage("GET UART");
            Thread.Sleep(SETTING_REQUEST_DELAY_MS);

            _deviceMessageController.SendMessage("GET VOLUME");
            Thread.Sleep(SETTING_REQUEST_DELAY_MS);

            _deviceMessageController.SendMessage("GET INTERFACE");
            Thread.Sleep(SETTING_REQUEST_DELAY_MS);
        }

        private void ParserFailedMessageHandler(object sender, MessageStringEventArgs stringEventArgs)
        {
            // Lines the parser does not recognise are still forwarded as raw text, so unrecognised
            // device output still reaches MessageFromDevice listeners.
            var deviceMessage = new CallControlDeviceMessageRX(GetMessageHeader(), stringEventArgs.MessageString);
            OnBTMessageFromDevice(PhysicalIndex, deviceMessage);
        }

        private void StartupEventMessageHandler(object sender, EventMessageEventArgs eventArgs)
        {
            // A startup report clears IsPowerOn. It becomes true again through a power event or
            // through the INITIALIZING state.
            IsPowerOn = false;
            
            var deviceMessage = new CallControlDeviceMessageRX(GetMessageHeader(), eventArgs.EventMessage.GetString());
            OnBTMessageFromDevice(PhysicalIndex, deviceMessage);
        }

        private void OnMessageFromChannel(object sender, GenericEventArgs<string> message)
        {
            LogTo.Debug("MessageFromChannel[" + PhysicalIndex + "]," + message.ArgValue);
           
            // Each received line is logged at debug level and passed to the parser controller,
            // which leads to the typed handlers below.
            _parserMessageController.SendMessage(message.ArgValue);
        }

        private void OnMessageToChannel(object sender, GenericEventArgs<string> message)
        {
            LogTo.Debug("MessageToChannel[" + PhysicalIndex + "]," + message.ArgValue);
            var deviceMessage = new CallControlDeviceMessageTX(GetMessageHeader(), message.ArgValue);

            if (_echoDeviceCommands)
            {
                OnBTMessageToDevice(PhysicalIndex, deviceMessage);
            }
        }

        private void PowerEventMessageHandler(object sender, EventMessageEventArgs eventArgs)
        {
            var powerEvent = eventArgs.EventMessage as PowerEvent;
            // An event of another type is ignored entirely, raw text included. The same
            // as-cast-and-return pattern guards every typed handler below.
            if(powerEvent == null){ return ;}

            IsPowerOn = powerEvent.IsPowerOn;
            
            var deviceMessage = new CallControlDeviceMessageRX(GetMessageHeader(), eventArgs.EventMessage.GetString());
            OnBTMessageFromDevice(PhysicalIndex, deviceMessage);
        }

        private void BatteryEventMessageHandler(object sender, EventMessageEventArgs eventArgs)
        {
            var deviceMessage = new CallControlDeviceMessageRX(GetMessageHeader(), eventArgs.EventMessage.GetString());
            OnBTMessageFromDevice(PhysicalIndex, deviceMessage);
        }

        private void OnPairEventMessageParsed(object sender, EventMessageEventArgs eventArgs)
        {
            PairEvent pairEvent = eventArgs.EventMessage as PairEvent;
            if(pairEvent == null){ return ;}

            // StartPairing and StopPairing test the value set here.
            IsPairing = pairEvent.IsPairing;

            var deviceMessage = new CallControlDeviceMessageRX(GetMessageHeader(), eventArgs.EventMessage.GetString());
            OnBTMessageFromDevice(PhysicalIndex, deviceMessage);
        }

        private void OnRingEventMessageParsed(object sender, EventMessageEventArgs eventArgs)
        {
            RingEvent ringEvent = eventArgs.EventMessage as RingEvent;
            if(ringEvent == null){ return ;}

            // Ring is raised first; a RING_EVENT control message is then published instead of the
            // raw text.
            OnRing();

            var controlEvent = new CallControlEventMessage(GetMessageHeader(), CallControlEventType.RING_EVENT);
            OnBTMessageFromDevice(PhysicalIndex, controlEvent);
        }

        private void OnStateEventMessageParsed(object sender, EventMessageEventArgs eventArgs)
        {
            StateEvent stateEvent = eventArgs.EventMessage as StateEvent;
            if(stateEvent == null){ return ;}

            // Reports for profiles other than HFP are dropped without any message.
            if (stateEvent.Profile != Profile.HFP) return;

            // The F2M state numbers 0 to 6 are those of BluetoothDeviceState; ACTIVE_CALL is
            // ACTIVE_CALL_SCO.
            BTDeviceState = (BluetoothDeviceState)stateEvent.F2MState;

            // This message is sent for every HFP report, even when the state is unchanged and the
            // setter returned early.
            var btMessage = new BluetoothDeviceStateMessage(GetMessageHeader(), BTDeviceState);
            OnBTMessageFromDevice(PhysicalIndex, btMessage);
        }

        private void RemoteSignalEventMessageHandler(object sender, EventMessageEventArgs eventArgs)
        {
            RemoteSignalStrengthEvent signalStrength = eventArgs.EventMessage as RemoteSignalStrengthEvent;
            if(signalStrength == null){ return ;}

            // The shared RemoteDevice is updated before a typed signal message is published
            // instead of the raw text.
            RemoteDevice.SignalStrength = signalStrength.SignalLevel;
            var signalMessage = new RemoteDeviceSignalMessage(GetMessageHeader(), signalStrength.SignalLevel);
            OnBTMessageFromDevice(PhysicalIndex, signalMessage);
        }

        private void RemoteBatteryEventMessageHandler(object sender, EventMessageEventArgs eventArgs)
        {
            RemoteBatteryChargeEvent batteryEvent = eventArgs.EventMessage as RemoteBatteryChargeEvent;
            if(batteryEvent == null){ return ;}

            // Same pattern for the remote battery level, published as a typed battery message.
            RemoteDevice.BatteryLevel = batteryEvent.BatteryLevel;

            var batteryMessage = new RemoteDeviceBatteryMessage(GetMessageHeader(), batteryEvent.BatteryLevel);
            OnBTMessageFromDevice(PhysicalIndex, batteryMessage);
        }

        private void OnGotSubscriberNumberMessageParsed(object sender, EventMessageEventArgs eventArgs)
        {
            GotSubscriberNumberVoice number = eventArgs.EventMessage as GotSubscriberNumberVoice;
            if(number == null){ return ;}

            // Overwrites the "N/A" placeholder set by InitializeRemoteDevice until the next READY
            // or CONNECTING state resets it.
            RemoteDevice.SubscriberNumber = number.SubscriberNumber;

            var deviceMessage = new CallControlDeviceMessageRX(GetMessageHeader(), eventArgs.EventMessage.GetString());
            OnBTMessageFromDevice(PhysicalIndex, deviceMessage);
        }

        private void OnGetStateMessageParsed(object sender, GetMessageEventArgs eventArgs)
        {
            StateGet stateGet = eventArgs.GetMessage as StateGet;
            if(stateGet == null){ return ;}

            if (stateGet.Profile != Profile.HFP) return;

            // The reply to GET STATE HFP is handled like an unsolicited state event, so queried
            // and reported states update the device alike.
            BTDeviceState = (BluetoothDeviceState)stateGet.F2MState;

            var btMessage = new BluetoothDeviceStateMessage(GetMessageHeader(), BTDeviceState);
            OnBTMessageFromDevice(PhysicalIndex, btMessage);
        }

        private void OnGetNameMessageParsed(object sender, GetMessageEventArgs eventArgs)
        {
            NameGet nameGet = eventArgs.GetMessage as NameGet;
            if(nameGet == null){ return ;}

            // This reply is the only place Name changes, which completes what SetName started.
            Name = nameGet.Name;

            var deviceMessage = new CallControlDeviceMessageRX(GetMessageHeader(), eventArgs.GetMessage.GetString());
            OnBTMessageFromDevice(PhysicalIndex, deviceMessage);
        }

        private void OnGetAddrMessageParsed(object sender, GetMessageEventArgs eventArgs)
        {
            AddrGet addrGet = eventArgs.GetMessage as AddrGet;
            if(addrGet == null){ return ;}

            BTADDR = addrGet.BTADDR;

            var deviceMessage = new CallControlDeviceMessageRX(GetMessageHeader(), eventArgs.GetMessage.GetString());
            OnBTMessageFromDevice(PhysicalIndex, deviceMessage);
        }

        private void OnGetFirmwareMessageParsed(object sender, GetMessageEventArgs eventArgs)
        {
            FirmwareGet firmwareGet = eventArgs.GetMessage as FirmwareGet;
            if(firmwareGet == null){ return ;}

            // Setting FirmwareName may send the whole settings request list before this raw reply
            // is published.
            FirmwareName = firmwareGet.Firmware;

            var deviceMessage = new CallControlDeviceMessageRX(GetMessageHeader(), eventArgs.GetMessage.GetString());
            OnBTMessageFromDevice(PhysicalIndex, deviceMessage);
        }

        private void OnGetInterfaceMessageParsed(object sender, GetMessageEventArgs eventArgs)
        {
            InterfaceGet interfaceGet = eventArgs.GetMessage as InterfaceGet;
            if(interfaceGet == null){ return ;}

            // Values other than the three listed leave AudioInterface unchanged, while the raw
            // reply is still forwarded.
            switch (interfaceGet.AudioInterface)
            {
                case F2MAudioInterface.ANALOGUE:
                    AudioInterface = "ANALOGUE";
                    break;
                case F2MAudioInterface.I2S_MASTER:
                    AudioInterface = "I2S MASTER";
                    break;
                case F2MAudioInterface.I2S_SLAVE:
                    AudioInterface = "I2S SLAVE";
                    break;
            }

            var deviceMessage = new CallControlDeviceMessageRX(GetMessageHeader(), eventArgs.GetMessage.GetString());
            OnBTMessageFromDevice(PhysicalIndex, deviceMessage);
        }

        private void OnGetRemoteAddrMessageParsed(object sender, GetMessageEventArgs eventArgs)
        {
            RemoteAddrGet remoteGet = eventArgs.GetMessage as RemoteAddrGet;
            if(remoteGet == null){ return ;}

            // Without a remote device object, the reply is not forwarded either.
            if (_remoteDevice == null) { return; }

            _remoteDevice.DeviceID = remoteGet.ADDR;

            var deviceMessage = new CallControlDeviceMessageRX(GetMessageHeader(), eventArgs.GetMessage.GetString());
            OnBTMessageFromDevice(PhysicalIndex, deviceMessage);
        }

        private void OnGetRemoteNameMessageParsed(object sender, GetMessageEventArgs eventArgs)
        {
            RemoteNameGet remoteGet = eventArgs.GetMessage as RemoteNameGet;
            if(remoteGet == null){ return ;}

            if (_remoteDevice == null) { return; }

            _remoteDevice.Name = remoteGet.Name;
            
            var deviceMessage = new CallControlDeviceMessageRX(GetMessageHeader(), eventArgs.GetMessage.GetString());
            OnBTMessageFromDevice(PhysicalIndex, deviceMessage);
        }

        private void OnGetPowerMessageParsed(object sender, GetMessageEventArgs eventArgs)
        {
            PowerGet powerGet = eventArgs.GetMessage as PowerGet;
            if (powerGet == null) { return; }

            // Only on WAH firmware: unless auto-startup is on and auto-shutdown is 0, this writes
            // SET POWER 1,0 and reads back. The read-back reply comes through this handler again,
            // so the pair is resent until the device reports those values; for example,
            // AutoStartup false with AutoShutdown 0 sends it.
            if (powerGet.AutoStartup != true || powerGet.AutoShutdown != 0)
            {
                if (_firmware == F2MFirmware.WAH)
                {
                    SendMessage("SET POWER 1,0");
                    SendMessage("GET POWER");
                }
            }

            var deviceMessage = new CallControlDeviceMessageRX(GetMessageHeader(), eventArgs.GetMessage.GetString());
            OnBTMessageFromDevice(PhysicalIndex, deviceMessage);
        }

        private void OnGetSWVersionMessageParsed(object sender, GetMessageEventArgs eventArgs)
        {
            SWVersionGet swVersionGet = eventArgs.GetMessage as SWVersionGet;
            if(swVersionGet == null){ return ;}

            SWVersion = swVersionGet.SWVersion;

            var deviceMessage = new CallControlDeviceMessageRX(GetMessageHeader(), eventArgs.GetMessage.GetString());
            OnBTMessageFromDevice(PhysicalIndex, deviceMessage);
        }

        private void OnGetAutoFeatures2ArgsMessageParsed(object sender, GetMessageEventArgs eventArgs)
        {
            AutoFeatures2ArgsGet argsGet = eventArgs.GetMessage as AutoFeatures2ArgsGet;
            if (argsGet == null) { return; }

            // WAH firmware gets auto-answer and auto-reconnect switched off. For example,
            // AutoAnswer true with AutoReconnect false sends SET AUTOFEATURES 0,0, and the
            // following GET comes back through here to check.
            if (argsGet.AutoAnswer || argsGet.AutoReconnect)
            {
                if (_firmware == F2MFirmware.WAH)
                {
                    SendMessage("SET AUTOFEATURES 0,0");
                    SendMessage("GET AUTOFEATURES");
                }
            }

            var deviceMessage = new CallControlDeviceMessageRX(GetMessageHeader(), eventArgs.GetMessage.GetString());
            OnBTMessageFromDevice(PhysicalIndex, deviceMessage);
        }

        private void OnGetAutoFeatures3ArgsMessageParsed(object sender, GetMessageEventArgs eventArgs)
        {
            AutoFeatures3ArgsGet argsGet = eventArgs.GetMessage as AutoFeatures3ArgsGet;
            if (argsGet == null) { return; }

            // Same as the two-argument form, with the auto-pair flag added and three zeros
            // written.
            if (argsGet.AutoAnswer || argsGet.AutoReconnect || argsGet.AutoPair)
            {
                if (_firmware == F2MFirmware.WAH)
                {
                    SendMessage("SET AUTOFEATURES 0,0,0");
                    SendMessage("GET AUTOFEATURES");
                }
            }

            var deviceMessage = new CallControlDeviceMessageRX(GetMessageHeader(), eventArgs.GetMessage.GetString());
            OnBTMessageFromDevice(PhysicalIndex, deviceMessage);
        }

        private void OnDeviceError()
        {
            // The delegate is copied so the null check and the call use the same handler list,
            // even if a handler is removed on another thread in between.
            var tempEvent = FatalDeviceError;
            if (tempEvent != null) { tempEvent(this, EventArgs.Empty); }
        }

        private void OnRing()
        {
            var tempEvent = Ring;
            if (tempEvent != null) { tempEvent(this, EventArgs.Empty); }
        }

        private void AutoRedialTimerCallback(object data)
        {
            // Disposing inside its own callback makes the timer one-shot.
            if (_autoRedialTimer != null)
            {
                _autoRedialTimer.Dispose();
                _autoRedialTimer = null;
            }

            // A redial is sent only if auto-redial is still on and call control is READY at the
            // moment the timer fires, so none is sent while a new call is RINGING or ACTIVE.
            if ((IsAutoRedialEnabled) && (CCDeviceState == CallControlDeviceState.READY))
            {
                SendMessage("DO CALL LAST");
            }
        }

        private void OnDialStatusReceived()
        {
            if (DialStatusMessageReceived != null)
            {
                // This always reports SUCCESS, whatever the device sent.
                DialStatusMessageReceived(this, new GenericEventArgs<HfpDialStatusMessage>(new HfpDialStatusMessage(GetMessageHeader(), HfpLibStatus.SUCCESS)));
            }
        }
    }
}
