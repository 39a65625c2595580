/*
 * Adapts a Nomad Bluetooth channel to the BTModule contract in both directions. Nearly every
 * module command runs the base behaviour first and then passes the call to the channel, while the
 * channel's text traffic comes back as call-control messages. Bluetooth state changes that the
 * base reports are turned into call-control states. Changes on the remote device are passed on to
 * the app with their current value. The channel reference is fixed at construction, and its event
 * handlers stay attached for the module's lifetime.
 */
using System.Reactive.Concurrency;
using Welsaro.Components.BTModule;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework.Devices;

namespace Miroria.Components.Hardware.Source
{
    /// <summary>
    /// Links a Nomad Bluetooth channel into the BTModule messaging: the module calls go on to the
    /// channel, which drives the box's own hands-free stack, and the channel sets the module's
    /// Bluetooth state, pairing flag and remote device from the box's events.
    /// </summary>
    public class NomadBTModule : BTModule
    {
        private readonly BluetoothChannelNomad _bluetoothChannelNomad;

        #region Constructors

        /// <summary>
        /// The channel is also handed to the base constructor; this class keeps its own typed
        /// reference so it can reach the Nomad-specific calls.
        /// </summary>
        public NomadBTModule(BluetoothChannelNomad btChannel) : base(btChannel, false)
        {
            _bluetoothChannelNomad = btChannel;
            // A fresh RemoteDevice is created before the subscriptions below, since they attach to
            // this instance.
            _remoteDevice = new RemoteDevice();

            // Both subscriptions last as long as the channel, because the handlers are never
            // detached.
            _bluetoothChannelNomad.MessageToChannel += NomadBluetoothChannelOnMessageToChannel;
            _bluetoothChannelNomad.MessageFromChannel += NomadBluetoothChannelOnMessageFromChannel;

            #region Remote device event subscribe

            // Each remote-device handler sends the value read at the moment of the change, with a
            // new message header.
            _remoteDevice.BatteryLevelChanged += (sender, args)
                => SendMessageToApp(new RemoteDeviceBatteryMessage(GetMessageHeader(), RemoteDevice.BatteryLevel));

            _remoteDevice.IsRoamingChanged += (sender, args)
                => SendMessageToApp(new RemoteDeviceRoamMessage(GetMessageHeader(), RemoteDevice.IsRoaming));

            _remoteDevice.HasServiceChanged += (sender, args)
                => SendMessageToApp(new RemoteDeviceServiceMessage(GetMessageHeader(), RemoteDevice.HasService));

            _remoteDevice.SignalStrengthChanged += (sender, args)
                => SendMessageToApp(new RemoteDeviceSignalMessage(GetMessageHeader(), RemoteDevice.SignalStrength));

            #endregion

            // Auto-redial starts disabled; the 10-second wait applies only if it is turned on
            // later.
            IsAutoRedialEnabled = false;
            AutoRedialWaitTimeSeconds = 10;
        }

        #endregion

        private void NomadBluetoothChannelOnMessageToChannel(object sender, GenericEventArgs<string> genericEventArgs)
        {
            // The outgoing text is wrapped as a TX message every time, but it reaches the device
            // listeners only when _echoDeviceCommands is set.
            var cmd = new CallControlDeviceMessageTX(GetMessageHeader(), genericEventArgs.ArgValue);

            if (_echoDeviceCommands)
            {
                OnBTMessageToDevice(PhysicalIndex, cmd);
            }
        }

        private void NomadBluetoothChannelOnMessageFromChannel(object sender, GenericEventArgs<string> genericEventArgs)
        {
            // Text coming from the channel always goes to the app, with no filtering.
            var rx = new CallControlDeviceMessageRX(GetMessageHeader(), genericEventArgs.ArgValue);
            SendMessageToApp(rx);
        }

        /// <summary>
        /// The call control state follows the Bluetooth state the channel sets.
        /// </summary>
        protected override void BTDeviceStateChangeHandler()
        {
            // Several Bluetooth states map to one call state: all six in-call and three-way states
            // count as ACTIVE_CALL.
            switch (BTDeviceState)
            {
                case BluetoothDeviceState.CONNECTED:
                    CCDeviceState = CallControlDeviceState.READY;
                    break;

                case BluetoothDeviceState.OUTGOING_CALL_ESTABLISH:
                    CCDeviceState = CallControlDeviceState.DIALING;
                    break;

                case BluetoothDeviceState.INCOMING_CALL_ESTABLISH:
                    CCDeviceState = CallControlDeviceState.RINGING;
                    // OnRing is raised after the state becomes RINGING, so ring handlers already
                    // see the new state.
                    OnRing();
                    break;

                case BluetoothDeviceState.ACTIVE_CALL_SCO:
                case BluetoothDeviceState.ACTIVE_CALL_NO_SCO:
                case BluetoothDeviceState.THREE_WAY_CALL_WAITING:
                case BluetoothDeviceState.THREE_WAY_CALL_ON_HOLD:
                case BluetoothDeviceState.THREE_WAY_MULTI_CALL:
                case BluetoothDeviceState.INCOMING_CALL_ON_HOLD:
                    CCDeviceState = CallControlDeviceState.ACTIVE_CALL;
                    break;

                // Not available, ready (no phone connected), pairing or connecting.
                default:
                    CCDeviceState = CallControlDeviceState.NOT_READY;
                    break;
            }
        }

        public override void PowerOn()
        {
            // As in the overrides below, the base runs first and then the channel, so module
            // bookkeeping is updated before the box acts.
            base.PowerOn();
            _bluetoothChannelNomad.PowerOn();
        }

        public override void PowerOff()
        {
            base.PowerOff();
            _bluetoothChannelNomad.PowerOff();
        }

        public override void Reset()
        {
            base.Reset();
            _bluetoothChannelNomad.Reset();
        }

        public override void Hangup()
        {
            base.Hangup();
            _bluetoothChannelNomad.Hangup();
        }

        public override void Redial()
        {
            base.Redial();
            _bluetoothChannelNomad.Redial();
        }

        public override void AnswerIncomingCall()
        {
            // As on the landline module, the channel answers after Common.WaitBeforeAnswer.
            Scheduler.Schedule(CurrentThreadScheduler.Instance, Common.WaitBeforeAnswer,
                () =>
                {
                    // On CurrentThreadScheduler the delayed action runs on the calling thread;
                    // unless a trampoline is already active there, the method waits out the delay
                    // before base.AnswerIncomingCall runs.
                    _bluetoothChannelNomad.AnswerIncomingCall();
                });

            base.AnswerIncomingCall();
        }

        public override void RejectIncomingCall()
        {
            base.RejectIncomingCall();
            _bluetoothChannelNomad.RejectIncomingCall();
        }

        public override void Dial(string numberToDial)
        {
            base.Dial(numberToDial);
            // The number is passed to the channel exactly as the caller gave it.
            _bluetoothChannelNomad.Dial(numberToDial);
        }

        public override void StartPairing()
        {
            base.StartPairing();
            _bluetoothChannelNomad.StartPairing();
        }

        public override void StopPairing()
        {
            base.StopPairing();
            _bluetoothChannelNomad.StopPairing();
        }

        /// <summary>
        /// The channel opens the box's Bluetooth stack under this name.
        /// </summary>
        public override void SetName(string name)
        {
            base.SetName(name);
            _bluetoothChannelNomad.SetName(name);
        }

        public override void SetPIN(string pin)
        {
            base.SetPIN(pin);
            _bluetoothChannelNomad.SetPIN(pin);
            // PIN is assigned after both the base and the channel calls, so it holds the new value
            // once the channel has received it.
            PIN = pin;
        }

        public override void RequestHFPState()
        {
            base.RequestHFPState();
            _bluetoothChannelNomad.RequestHFPState();
        }

        public override void RequestSettings()
        {
            base.RequestSettings();
            _bluetoothChannelNomad.RequestSettings();
        }

        public override void ParseMessage(string message)
        {
            base.ParseMessage(message);
            // Incoming text is handled first by the base module and then by the channel, each in
            // turn.
            _bluetoothChannelNomad.ParseMessage(message);
        }

        public override void SendMessage(string message)
        {
            base.SendMessage(message);
            _bluetoothChannelNomad.SendMessage(message);
        }

        public override void ConnectToLastDevice()
        {
            base.ConnectToLastDevice();
            _bluetoothChannelNomad.ConnectToLastDevice();
        }

        public override void Disconnect()
        {
            base.Disconnect();
            _bluetoothChannelNomad.Disconnect();
        }

        public override void TransferCall()
        {
            base.TransferCall();
            _bluetoothChannelNomad.TransferCall();
        }
    }
}
