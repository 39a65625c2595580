/*
 * Runs the timed worker routines and sets up the two message controllers. PowerOn and Hangup queue
 * StartPowerOnSequence and InitiateHangupRequestSequence through ThreadPools. These routines
 * sleep, send commands and read _btDeviceState, which the parser handlers update as replies
 * arrive. InitParserMessageController builds the MessageParser, wraps it in a
 * ParserMessageController and binds each parser event to a handler in the main file.
 * InitDeviceMessageController wraps _btChannel for outgoing commands, so the channel must be
 * assigned before it runs.
 */
namespace Welsaro.Components.F2M
{
    using System;
    using System.Threading;
    using Welsaro.Components.Messages;
    using Welsaro.Components.Messages.HFP;
    using Welsaro.Components.TaskFramework.Devices;

    public partial class F2MDevice
    {
        private void StartPowerOnSequence(object data)
        {
            Thread.Sleep(3000);
            // The firmware reply drives the rest of start-up: its handler sets FirmwareName, and
            // that setter calls RequestSettings.
            SendMessage("GET FIRMWARE");
            SendMessage("GET SWVERSION");
        }

        private void InitiateHangupRequestSequence(Object data)
        {
            Thread.Sleep(2000);

            int attemptIndex = 0;

            // Each pass sends one more DO HANGUP and waits 2 s, only while a call state remains,
            // for at most HANGUP_REQUEST_ATTEMPTS (5) passes. With the first 2 s wait the sequence
            // lasts at most 12 s, and it ends early once the state leaves these three values.
            while (attemptIndex++ < HANGUP_REQUEST_ATTEMPTS && (_btDeviceState == BluetoothDeviceState.ACTIVE_CALL_SCO || _btDeviceState == BluetoothDeviceState.OUTGOING_CALL_ESTABLISH || _btDeviceState == BluetoothDeviceState.INCOMING_CALL_ESTABLISH))
            {
                _deviceMessageController.SendMessage("DO HANGUP");
                Thread.Sleep(2000);
            }

            // Still being in a call after every attempt raises FatalDeviceError.
            if (_btDeviceState == BluetoothDeviceState.ACTIVE_CALL_SCO || _btDeviceState == BluetoothDeviceState.OUTGOING_CALL_ESTABLISH || _btDeviceState == BluetoothDeviceState.INCOMING_CALL_ESTABLISH)
            {
                OnDeviceError();
            }

            // This is cleared last, so Hangup starts a new worker only after this one has
            // finished.
            _isHangupSequenceRunning = false;
        }

        private void CheckHFPStatus(Object data)
        {
            _deviceMessageController.SendMessage("GET STATE HFP");
        }

        private void InitParserMessageController()
        {
            _parser = new MessageParser();
            _parserMessageController = new ParserMessageController(10, _parser);
            _parser.UnknownMessage += ParserFailedMessageHandler;
            _parser.BatteryEventMessageParsed += BatteryEventMessageHandler;
            _parser.PowerEventMessageParsed += PowerEventMessageHandler;
            _parser.RemoteBatteryEventMessageParsed += RemoteBatteryEventMessageHandler;
            _parser.RemoteSignalEventMessageParsed += RemoteSignalEventMessageHandler;
            _parser.StartupEventMessageParsed += StartupEventMessageHandler;

            _parser.StateEventMessageParsed += OnStateEventMessageParsed;
            _parser.PairEventMessageParsed += OnPairEventMessageParsed;
            _parser.RingEventMessageParsed += OnRingEventMessageParsed;
            _parser.GotSubscriberNumberMessageParsed += OnGotSubscriberNumberMessageParsed;

            _parser.GetStateMessageParsed += OnGetStateMessageParsed;
            _parser.GetNameMessageParsed += OnGetNameMessageParsed;
            _parser.GetAddrMessageParsed += OnGetAddrMessageParsed;
            _parser.GetFirmwareMessageParsed += OnGetFirmwareMessageParsed;
            _parser.GetRemoteAddrMessageParsed += OnGetRemoteAddrMessageParsed;
            _parser.GetRemoteNameMessageParsed += OnGetRemoteNameMessageParsed;
            _parser.GetAutoFeatures2ArgsMessageParsed += OnGetAutoFeatures2ArgsMessageParsed;
            _parser.GetAutoFeatures3ArgsMessageParsed += OnGetAutoFeatures3ArgsMessageParsed;
            _parser.GetPowerMessageParsed += OnGetPowerMessageParsed;

            _parser.GetSWVersionMessageParsed += OnGetSWVersionMessageParsed;
            _parser.GetInterfaceMessageParsed += OnGetInterfaceMessageParsed;
        }

        private void InitDeviceMessageController()
        {
            _deviceMessageController = new DeviceMessageController(50, _btChannel);
        }
    }
}
