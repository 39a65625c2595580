/*
 * Drives one Bluetooth hands-free module by exchanging text commands with its channel. Commands go
 * out through a DeviceMessageController built with MESSAGE_SEND_DELAY_MS and the channel, and text
 * arriving from the channel is queued on a ParserMessageController that feeds a MessageParser
 * bound to this module. BTDeviceStateChangeHandler, an override of the base hook, maps each new
 * Bluetooth state onto IsPowerOn and CCDeviceState and starts follow-up work such as setup
 * requests, polling, reconnection and auto-redial. Longer sequences run as ThreadPools work items
 * paced by Thread.Sleep, and the flags _isHangupSequenceRunning, _isReconnectSequenceRunning,
 * _hasBeenConnected and _hasBeenDisconnectedFromRemoteDevice carry state between the handler and
 * those threads.
 */
using System.Reactive.Concurrency;
using System.Threading;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.Threading;
using Welsaro.Components.Messages;
using Welsaro.Components.Messages.HFP;

namespace Welsaro.Components.BTModule
{
    public class WelsaroBTModule : BTModule
    {
        /// <summary>
        /// The poll timer first fires 15 s after StartPollingDevice and then every 15 s until
        /// StopPollingDevice disposes it.
        /// </summary>
        private const int DEVICE_POLL_INTERVAL_MS = 15000;
        /// <summary>
        /// InitiateHangupRequestSequence sends DO HANGUP up to HANGUP_REQUEST_ATTEMPTS times,
        /// waiting this long after each, so a call that does not end is given about 5 × 4 s = 20 s
        /// before OnDeviceError.
        /// </summary>
        private const int HANGUP_REQUEST_DELAY_MS = 4000;
        private const int HANGUP_REQUEST_ATTEMPTS = 5;
        /// <summary>
        /// Pause after each request in RequestCommonSettings; its 17 requests add 17 × 5 = 85 ms of
        /// sleep on the calling thread.
        /// </summary>
        private const int SETTING_REQUEST_DELAY_MS = 5;
        private const int MESSAGE_SEND_DELAY_MS = 100;
        /// <summary>
        /// One-shot timer armed on CONNECTED when auto-redial is on; it stays non-null until its
        /// callback disposes it, which keeps a second one from being armed.
        /// </summary>
        private Timer _autoRedialTimer;
        private DeviceMessageController _deviceMessageController;
        private Timer _devicePollTimer;
        /// <summary>
        /// Set by the connected and call states; InitiateReconnect clears it, so only the first
        /// READY after a connection can start a reconnect.
        /// </summary>
        private bool _hasBeenConnected;
        /// <summary>
        /// True after INITIALIZING, READY or CONNECTING; the next CONNECTED then runs the
        /// connection setup once and clears it.
        /// </summary>
        private bool _hasBeenDisconnectedFromRemoteDevice;
        /// <summary>
        /// Remembers whether the last failed reconnect run already called Disconnect.
        /// </summary>
        private bool _hasTriedReconnect;
        /// <summary>
        /// Set by Hangup and cleared at the end of InitiateHangupRequestSequence, so only one
        /// hangup sequence runs at a time.
        /// </summary>
        private bool _isHangupSequenceRunning;
        private bool _isReconnectSequenceRunning;
        private MessageParser _parser;
        private ParserMessageController _parserMessageController;
        /// <summary>
        /// Counts CheckSignalQuality calls since polling last started.
        /// </summary>
        private uint _signalQualityCheckCount;
        internal bool SupportsCopsFormat { get; set; }
        /// <summary>
        /// Serializes BTDeviceStateChangeHandler, so state changes arriving on different threads
        /// are handled one at a time.
        /// </summary>
        private readonly object _stateChangeHandlerLock = new object();
        public WelsaroBTModule(IBluetoothChannel btChannel, bool echoDeviceCommands) : base(btChannel, echoDeviceCommands)
        {
            // The controllers are created before subscribing to the channel events, so a message
            // arriving from the channel never finds them null.
            InitParserMessageController();
            InitDeviceMessageController();
            _btChannel.MessageFromChannel += OnMessageFromChannel;
            _btChannel.MessageToChannel += OnMessageToChannel;
            _remoteDevice = new RemoteDevice();
            //Set to non-custom values by default.
            IsAutoRedialEnabled = false;
            // With 10 s the auto-redial timer is due 10000 ms after CONNECTED.
            AutoRedialWaitTimeSeconds = 10;
        }
        private void CheckHFPStatus(object data)
        {
            // Goes straight to _deviceMessageController, bypassing the SendMessage override and
            // its base call.
            _deviceMessageController.SendMessage("GET STATE HFP");
        }
        private void StartPollingDevice()
        {
            // Calling it while polling is already running changes nothing; a fresh start resets
            // the signal-quality count to 0.
            if (_devicePollTimer != null) return;
            _signalQualityCheckCount = 0;
            _devicePollTimer = new Timer(PollDevice, null, DEVICE_POLL_INTERVAL_MS, DEVICE_POLL_INTERVAL_MS);
        }
        private void StopPollingDevice()
        {
            if (_devicePollTimer == null) return;
            _devicePollTimer.Dispose();
            // Nulling the field after Dispose lets StartPollingDevice create a new timer later.
            _devicePollTimer = null;
        }
        private void PollDevice(object data)
        {
        }
        private void CheckSignalQuality()
        {
            _signalQualityCheckCount++;
            // Calls 1 to 4 always send GET SIGNAL QUALITY; from the fifth on it is sent only if
            // the remote device reports RSSI or the module has been disconnected, e.g. count 5
            // with no RSSI while connected sends nothing.
            if (_signalQualityCheckCount < 5 || RemoteDevice.HasRSSI || _hasBeenDisconnectedFromRemoteDevice)
            {
                _deviceMessageController.SendMessage("GET SIGNAL QUALITY");
            }
        }
        private void RequestCOPS()
        {
            SendMessage("DO COPS");
        }
        private void CheckBattery()
        {
            SendMessage("GET REMOTE BATTERY");
        }
        private void InitParserMessageController()
        {
            _parser = new MessageParser(this);
            _parserMessageController = new ParserMessageController(10, _parser);
        }
        private void InitDeviceMessageController()
        {
            _deviceMessageController = new DeviceMessageController(MESSAGE_SEND_DELAY_MS, _btChannel);
        }
        public override void ParseMessage(string message)
        {
            // base.ParseMessage runs first; the text then joins the same queue as text received
            // from the channel.
            base.ParseMessage(message);
            _parserMessageController.SendMessage(message);
        }
        public override void SendMessage(string message)
        {
            // Runs base.SendMessage before queuing the command; methods here that call
            // _deviceMessageController directly skip that base step.
            base.SendMessage(message);
            _deviceMessageController.SendMessage(message);
        }
        public override void RequestSettings()
        {
            base.RequestSettings();
        }
        public override void Disconnect()
        {
            base.Disconnect();
            SendMessage("DO DISCONNECT HFP");
        }
        public override void ConnectToLastDevice()
        {
            base.ConnectToLastDevice();
            SendMessage("DO CONNECT LAST");
        }
        public override void RequestHFPState()
        {
            base.RequestHFPState();
            SendMessage("GET STATE HFP");
        }
        public override void StartPairing()
        {
            base.StartPairing();
            // The IsPairing checks here and in StopPairing keep DO PAIR ON or OFF from being sent
            // when the module already reports that state.
            if (!IsPairing) SendMessage("DO PAIR ON");
        }
        public override void StopPairing()
        {
            base.StopPairing();
            if (IsPairing) SendMessage("DO PAIR OFF");
        }
        public override void SetName(string name)
        {
            base.SetName(name);
            // Compares Name after base.SetName has run: if they match, nothing goes to the device;
            // otherwise SET NAME is sent and GET NAME reads the value back. SetPIN below follows
            // the same pattern.
            if (Name == name) return;
            _deviceMessageController.SendMessage("SET NAME " + name);
            _deviceMessageController.SendMessage("GET NAME");
        }
        public override void SetPIN(string pin)
        {
            base.SetPIN(pin);
            if (PIN == pin) return;
            _deviceMessageController.SendMessage("SET PIN " + pin);
            _deviceMessageController.SendMessage("GET PIN");
        }
        public override void PowerOn()
        {
            base.PowerOn();
            // Initialize queues InitializeThread and the next line queues StartPowerOnSequence;
            // both wait 2 s on their own pool threads, so GET FIRMWARE and StopPairing are issued
            // by each of them.
            Initialize();
            ThreadPools.QueueUserWorkItem(StartPowerOnSequence);
        }
        public override void PowerOff()
        {
            base.PowerOff();
            // No power command is sent here; after the base logs, power-off only stops pairing.
            StopPairing();
        }
        public override void Reset()
        {
            base.Reset();
            _deviceMessageController.SendMessage("DO RESET");
        }
        public override void AnswerIncomingCall()
        {
            base.AnswerIncomingCall();
            // DO ANSWER is scheduled on CurrentThreadScheduler with Common.WaitBeforeAnswer as the
            // delay, the same value the base call logs.
            CurrentThreadScheduler.Instance.Schedule(Common.WaitBeforeAnswer, () => _deviceMessageController.SendMessage("DO ANSWER"));
        }
        public override void TransferCall()
        {
            base.TransferCall();
            _deviceMessageController.SendMessage("DO TRANSFER");
        }
        public override void RejectIncomingCall()
        {
            base.RejectIncomingCall();
            _deviceMessageController.SendMessage("DO REJECT");
        }
        public override void Dial(string numberToDial)
        {
            base.Dial(numberToDial);
            // For example, Dial("123") sends DO CALL NUMBER 123 after the base has logged and
            // timed the call.
            _deviceMessageController.SendMessage("DO CALL NUMBER " + numberToDial);
        }
        public override void Hangup()
        {
            base.Hangup();
            // The flag is set on the calling thread before queuing, so a second Hangup arriving
            // before the worker finishes is ignored.
            if (_isHangupSequenceRunning) return;
            _isHangupSequenceRunning = true;
            ThreadPools.QueueUserWorkItem(InitiateHangupRequestSequence);
        }
        public override void Redial()
        {
            base.Redial();
            SendMessage("DO CALL NUMBER LAST");
        }
        public override void Initialize()
        {
            base.Initialize();
            ThreadPools.QueueUserWorkItem(InitializeThread);
        }
        private void InitializeThread(object data)
        {
            // Waits 2 s before the firmware request.
            Thread.Sleep(2000);
            SendMessage("GET FIRMWARE");
            StopPairing();
        }
        protected override void BTDeviceStateChangeHandler()
        {
            lock (_stateChangeHandlerLock)
            {
                // Any state not listed below leaves every field and timer unchanged.
                switch (BTDeviceState)
                {
                    case BluetoothDeviceState.INITIALIZING:
                        IsPowerOn = false;
                        CCDeviceState = CallControlDeviceState.NOT_READY;
                        // Marking the module disconnected makes the next CONNECTED run the setup
                        // requests again.
                        _hasBeenDisconnectedFromRemoteDevice = true;
                        StopPollingDevice();
                        CheckHFPStatus(null);
                        break;
                    case BluetoothDeviceState.READY:
                        IsPowerOn = true;
                        CCDeviceState = CallControlDeviceState.NOT_READY;
                        InitializeRemoteDevice();
                        StopPollingDevice();
                        _hasBeenDisconnectedFromRemoteDevice = true;
                        // InitiateReconnect does anything only if a connection existed since the
                        // last READY; GET STATE HFP then asks the device for its current state.
                        InitiateReconnect();
                        CheckHFPStatus(null);
                        break;
                    case BluetoothDeviceState.CONNECTING:
                        IsPowerOn = true;
                        CCDeviceState = CallControlDeviceState.NOT_READY;
                        InitializeRemoteDevice();
                        StopPollingDevice();
                        _hasBeenDisconnectedFromRemoteDevice = true;
                        break;
                    case BluetoothDeviceState.CONNECTED:
                        IsPowerOn = true;
                        CCDeviceState = CallControlDeviceState.READY;
                        // Setup runs once per connection: e.g. READY → CONNECTED sends DO COPS and
                        // DO CREG, starts polling and queues RequestRemoteInfoThread, while
                        // CONNECTED → ACTIVE_CALL_SCO → CONNECTED skips it because the call state
                        // cleared the flag.
                        if (_hasBeenDisconnectedFromRemoteDevice)
                        {
                            SendMessage("DO COPS");
                            SendMessage("DO CREG");
                            StartPollingDevice();
                            ThreadPools.QueueUserWorkItem(RequestRemoteInfoThread);
                        }
                        // The redial timer fires once, with period Timeout.Infinite; while it
                        // exists, later CONNECTED states do not arm another.
                        if (IsAutoRedialEnabled && _autoRedialTimer == null)
                        {
                            _autoRedialTimer = new Timer(AutoRedialTimerCallback, null, AutoRedialWaitTimeSeconds*1000, Timeout.Infinite);
                        }
                        _hasBeenDisconnectedFromRemoteDevice = false;
                        _hasBeenConnected = true;
                        break;
                    case BluetoothDeviceState.OUTGOING_CALL_ESTABLISH:
                        IsPowerOn = true;
                        CCDeviceState = CallControlDeviceState.DIALING;
                        _hasBeenDisconnectedFromRemoteDevice = false;
                        _hasBeenConnected = true;
                        break;
                    case BluetoothDeviceState.INCOMING_CALL_ESTABLISH:
                        IsPowerOn = true;
                        CCDeviceState = CallControlDeviceState.RINGING;
                        _hasBeenDisconnectedFromRemoteDevice = false;
                        _hasBeenConnected = true;
                        // Ring is raised after CCDeviceState is already RINGING, so listeners see
                        // the new state.
                        OnRing();
                        break;
                    case BluetoothDeviceState.ACTIVE_CALL_SCO:
                    case BluetoothDeviceState.ACTIVE_CALL_NO_SCO:
                        IsPowerOn = true;
                        CCDeviceState = CallControlDeviceState.ACTIVE_CALL;
                        _hasBeenDisconnectedFromRemoteDevice = false;
                        _hasBeenConnected = true;
                        break;
                    case BluetoothDeviceState.THREE_WAY_CALL_ON_HOLD:
                        IsPowerOn = true;
                        CCDeviceState = CallControlDeviceState.THREE_WAY_CALL_ON_HOLD;
                        _hasBeenDisconnectedFromRemoteDevice = false;
                        _hasBeenConnected = true;
                        break;
                    case BluetoothDeviceState.THREE_WAY_CALL_WAITING:
                        IsPowerOn = true;
                        CCDeviceState = CallControlDeviceState.THREE_WAY_CALL_WAITING;
                        _hasBeenDisconnectedFromRemoteDevice = false;
                        _hasBeenConnected = true;
                        break;
                }
            }            
        }

        private void RequestRemoteInfoThread(object data)
        {
            // Waits 2 s before the first request, then 250 ms after each.
            Thread.Sleep(2000);
            SendMessage("GET REMOTE INFO");
            Thread.Sleep(250);
            SendMessage("DO LIST SUBSCRIBER NUMBERS");
            Thread.Sleep(250);
        }

        private void InitializeRemoteDevice()
        {
            // Clears the remote-device details on READY and CONNECTING, so each connection starts
            // with empty values and a subscriber number of N/A.
            if (_remoteDevice == null) return;
            _remoteDevice.BatteryLevel = 0;
            _remoteDevice.DeviceID = string.Empty;
            _remoteDevice.Name = string.Empty;
            _remoteDevice.SignalStrength = 0;
            _remoteDevice.SubscriberNumber = "N/A";
        }
        private void InitiateReconnect()
        {
            // _hasBeenConnected is consumed even when reconnecting is disabled, so two READY
            // states without a connection in between start at most one attempt.
            if (!_hasBeenConnected) return;
            _hasBeenConnected = false;
            if (!IsDeviceReconnectEnabled) return;
            if (_isReconnectSequenceRunning) return;
            _isReconnectSequenceRunning = true;
            ThreadPools.QueueUserWorkItem(ReconnectToLastDevice);
        }
        private void ReconnectToLastDevice(object data)
        {
            int attempts = 0;
            Thread.Sleep(2000);
            CheckHFPStatus(null);
            // With DeviceReconnectAttempts 3 and a 5 s wait, up to three DO CONNECT LAST go out 5
            // s apart, stopping early once the state leaves READY; with 0 attempts none are sent.
            while (attempts++ < _reconnectAttempts && BTDeviceState == BluetoothDeviceState.READY)
            {
                _deviceMessageController.SendMessage("DO CONNECT LAST");
                Thread.Sleep((int)_reconnectWaitTime * 1000);
            }
            _isReconnectSequenceRunning = false;
            // Still READY or CONNECTING after the loop counts as a failure: the first failure
            // calls Disconnect, the next one raises FatalDeviceError and resets the flag.
            if (BTDeviceState == BluetoothDeviceState.READY || BTDeviceState == BluetoothDeviceState.CONNECTING)
            {
                if (!_hasTriedReconnect)
                {
                    _hasTriedReconnect = true;
                    Disconnect();
                }
                else
                {
                    _hasTriedReconnect = false;
                    OnDeviceError();
                }
            }
        }
        private void RequestWAGSettings()
        {
            // Powers up with DO POWER AG, whereas RequestWAHSettings uses DO POWER ON; both then
            // send the common request list.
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
        private void OnMessageFromChannel(object sender, GenericEventArgs<string> message)
        {
            // Channel text goes straight to the parser queue, without base.ParseMessage.
            _parserMessageController.SendMessage(message.ArgValue);
        }
        private void OnMessageToChannel(object sender, GenericEventArgs<string> message)
        {
            // Each outgoing command is wrapped as a CallControlDeviceMessageTX and echoed through
            // MessageToDevice only when echoing was enabled in the constructor.
            var m = new CallControlDeviceMessageTX(GetMessageHeader(), message.ArgValue);
            if (_echoDeviceCommands) OnBTMessageToDevice(PhysicalIndex, m);
        }
        private void OnFrameworkMessageParsed(object sender, GenericEventArgs<IMessage> eventArgs)
        {
            // Only dial status messages are passed on; every other parsed message is ignored here.
            if (eventArgs.ArgValue is HfpDialStatusMessage)
            {
                OnDialStatusMessageReceived(eventArgs.ArgValue as HfpDialStatusMessage);
            }
        }
        private void AutoRedialTimerCallback(object data)
        {
            // Disposing and clearing the timer first lets the next CONNECTED arm a new one; the
            // redial only happens if auto-redial is still on and the module is READY when the
            // timer fires.
            if (_autoRedialTimer != null)
            {
                _autoRedialTimer.Dispose();
                _autoRedialTimer = null;
            }
            if (IsAutoRedialEnabled && CCDeviceState == CallControlDeviceState.READY)
            {
                Redial();
            }
        }
        private void StartPowerOnSequence(object data)
        {
            Thread.Sleep(2000);
            SendMessage("GET FIRMWARE");
            SendMessage("GET SWVERSION");
            StopPairing();
        }
        private void InitiateHangupRequestSequence(object data)
        {
            // The state is requested before the first attempt; the loop then sends DO HANGUP,
            // waits 4 s and asks again, leaving as soon as NeedsHungUp turns false.
            CheckHFPStatus(null);
            int attempts = 0;
            while (attempts++ < HANGUP_REQUEST_ATTEMPTS && NeedsHungUp())
            {
                _deviceMessageController.SendMessage("DO HANGUP");
                Thread.Sleep(HANGUP_REQUEST_DELAY_MS);
                CheckHFPStatus(null);
                if (!NeedsHungUp()) break;
            }
            // A state outside CONNECTED, READY, INITIALIZING and CONNECTING after the loop, e.g.
            // still ACTIVE_CALL_SCO after five tries, raises FatalDeviceError.
            if (BTDeviceState != BluetoothDeviceState.CONNECTED && BTDeviceState != BluetoothDeviceState.READY && BTDeviceState != BluetoothDeviceState.INITIALIZING && BTDeviceState != BluetoothDeviceState.CONNECTING) OnDeviceError();
            // Cleared last, so a new Hangup can start another sequence only once this one has
            // finished.
            _isHangupSequenceRunning = false;
        }
    }
}
