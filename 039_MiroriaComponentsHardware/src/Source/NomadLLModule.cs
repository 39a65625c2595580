/*
 * Adapts a Nomad landline channel to the LLModule call-control module. The constructor wires
 * remote-device change events so each change is sent to the application as a message, and turns
 * auto redial off with a 10-second redial wait. Initialize and AnswerIncomingCall run the base
 * behaviour and also drive the landline channel, with the channel's answer deferred by a
 * scheduler. Two private handlers wrap strings from the channel into call-control messages,
 * passing received ones to the application and echoing outgoing ones to the device only when
 * echoing is enabled.
 */
using System.ComponentModel;
using System.Reactive.Concurrency;
using Welsaro.Components.BTModule;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework.Devices;

namespace Miroria.Components.Hardware.Source
{
    public class NomadLLModule : LLModule
    {
        /// <summary>
        /// Kept as the concrete LandLineChannelNomad so Initialize and AnswerIncomingCall can call
        /// its methods directly; the base constructor receives the same channel.
        /// </summary>
        private readonly LandLineChannelNomad _landLineChannelNomad;

        #region Constructors

        /// <summary>
        /// </summary>
        /// <param name="llChannel"></param>
        /// <param name="echoDeviceCommands"></param>
        public NomadLLModule(LandLineChannelNomad llChannel, bool echoDeviceCommands) : base(llChannel, echoDeviceCommands)
        {
            _landLineChannelNomad = llChannel;
            // A fresh RemoteDevice is created here; each handler below builds a new message header
            // per event and sends the current value read through RemoteDevice.
            _remoteDevice = new RemoteDevice();

            #region Remote device event subscribe

            _remoteDevice.BatteryLevelChanged += (sender, args)
                => SendMessageToApp(new RemoteDeviceBatteryMessage(GetMessageHeader(), RemoteDevice.BatteryLevel));

            _remoteDevice.IsRoamingChanged += (sender, args)
                => SendMessageToApp(new RemoteDeviceRoamMessage(GetMessageHeader(), RemoteDevice.IsRoaming));

            _remoteDevice.HasServiceChanged += (sender, args)
                => SendMessageToApp(new RemoteDeviceServiceMessage(GetMessageHeader(), RemoteDevice.HasService));

            _remoteDevice.SignalStrengthChanged += (sender, args)
                => SendMessageToApp(new RemoteDeviceSignalMessage(GetMessageHeader(), RemoteDevice.SignalStrength));

            #endregion

            _remoteDevice.PropertyChanged += RemoteDevicePropertyChanged;

            // Auto redial starts disabled; the wait of 10 is in seconds and applies once redial is
            // turned on.
            IsAutoRedialEnabled = false;
            AutoRedialWaitTimeSeconds = 10;
        }

        #endregion

        private void NomadLandLineChannelOnMessageToChannel(object sender, GenericEventArgs<string> genericEventArgs)
        {
            var cmd = new CallControlDeviceMessageTX(GetMessageHeader(), genericEventArgs.ArgValue);

            // The command is built every time, but it is forwarded to the device on this module's
            // physical index only when device command echoing was requested at construction.
            if (_echoDeviceCommands)
            {
                OnBTMessageToDevice(PhysicalIndex, cmd);
            }
        }

        private void NomadLandLineChannelOnMessageFromChannel(object sender, GenericEventArgs<string> genericEventArgs)
        {
            var rx = new CallControlDeviceMessageRX(GetMessageHeader(), genericEventArgs.ArgValue);
            SendMessageToApp(rx);
        }

        private void RemoteDevicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Name":
                    break;
            }
        }

        /// <summary>
        /// Adds nothing to the base hangup; the landline channel is not told to hang up here.
        /// </summary>
        public override void Hangup()
        {
            base.Hangup();
        }

        public override void Initialize()
        {
            // The base module is set up before the landline channel is initialized.
            base.Initialize();
            _landLineChannelNomad.Initialize();
        }

        public override void AnswerIncomingCall()
        {
            // The channel answers after Common.WaitBeforeAnswer on the default scheduler,
            // while base.AnswerIncomingCall runs straight away.
            Scheduler.Schedule(DefaultScheduler.Instance, Common.WaitBeforeAnswer,
                () =>
                {
                    _landLineChannelNomad.AnswerIncomingCall();
                });

            base.AnswerIncomingCall();
        }
    }
}
