/*
 * Turns one text line from the Bluetooth module into app messages. Parse uppercases the line and
 * picks a factory by its first word. Each factory matches known phrases by substring, builds a
 * parsed object, copies its values onto the owning WelsaroBTModule and forwards a message through
 * SendMessageToApp. Lines that match no known phrase are still forwarded, as a
 * CallControlDeviceMessageRX whose text starts with "UNKNOWN MESSAGE: ". Each message gets a fresh
 * header from GetMessageHeader that carries the module's channel index. Exceptions thrown by the
 * parsed-object constructors are not caught here and reach Parse's caller.
 */
using System;
using Welsaro.Components.Messages;
using Welsaro.Components.Messages.HFP;
using Welsaro.Components.Threading;
using Miroria.Components.Shared;

namespace Welsaro.Components.BTModule
{
    public class MessageParser
    {
        /// <summary>
        /// The owning module: parse results are written onto its properties, and every outgoing
        /// message leaves through its SendMessageToApp.
        /// </summary>
        private WelsaroBTModule _btModule;
        public uint ChannelIndex { get; private set; }

        public MessageParser(WelsaroBTModule btModule)
        {
            _btModule = btModule;
            // ChannelIndex is a uint copied from PhysicalIndex once, here, so headers keep this
            // value even if the module's index changes later.
            ChannelIndex = _btModule.PhysicalIndex;
        }
        /// <summary>
        /// Null or empty lines are dropped silently. The split only serves to find the first word,
        /// because the factories match against the whole line. For example, "event state [3]"
        /// becomes "EVENT STATE [3]", the first token is "EVENT", and the remaining tokens are
        /// ["STATE", "[3]"].
        /// </summary>
        internal void Parse(string message)
        {
            if (string.IsNullOrEmpty(message)) return;

            var originalMessage = message.ToUpper();
            // A line that starts with a space or comma yields an empty first token, so it falls
            // through to the unknown-message branch.
            var tokens = originalMessage.Split(new[] { ' ', ',' });
            
            // Trim removes whitespace that is not a split character, such as a tab or line break,
            // so "GET\r" still matches "GET".
            var firstToken = tokens[0].Trim();

            // Split always returns at least one element, so for a one-word line this array is
            // empty rather than negative-sized.
            var remainingTokens = new string[tokens.Length - 1];
            Array.Copy(tokens, 1, remainingTokens, 0, remainingTokens.Length);

            switch (firstToken)
            {
                case "DO":
                    DoMessageFactory(originalMessage, remainingTokens);
                    break;
                case "GET":
                    GetMessageFactory(originalMessage, remainingTokens);
                    break;
                case "SET":
                    SetMessageFactory(originalMessage, remainingTokens);
                    break;
                case "EVENT":
                    EventMessageFactory(originalMessage, remainingTokens);
                    break;
                case "HFP":
                    HfpMessageFactory(originalMessage, remainingTokens);
                    break;
                case "NET":
                    NetMessageFactory(originalMessage, remainingTokens);
                    break;
                default:
                    // Unrecognised first words are still forwarded, so the app sees the raw
                    // uppercased line.
                    var mesg = new CallControlDeviceMessageRX(GetMessageHeader(), "UNKNOWN MESSAGE: " + originalMessage);
                    OnBTMessageFromDevice(mesg);
                    break;
            }

        }

        /// <summary>
        /// Every DO line is reported as unknown, because no DO reply is parsed.
        /// </summary>
        private void DoMessageFactory(string originalMessage, string[] tokens)
        {
            var mesg = new CallControlDeviceMessageRX(GetMessageHeader(), "UNKNOWN MESSAGE: " + originalMessage);
            OnBTMessageFromDevice(mesg);
        }

        /// <summary>
        /// Checks run in order and the first substring match wins. Each branch stores the parsed
        /// value on the module before it forwards the parsed object's GetString text.
        /// </summary>
        private void GetMessageFactory(string originalMessage, string[] tokens)
        {
            if (originalMessage.Contains("GET NAME"))
            {
                var msg = new NameGet(originalMessage);
                _btModule.Name = msg.Name;

                OnBTMessageFromDevice(new CallControlDeviceMessageRX(GetMessageHeader(), msg.GetString()));
                return;

            }
            if (originalMessage.Contains("GET ADDR"))
            {
                var msg = new AddrGet(originalMessage);
                _btModule.BTADDR = msg.BTADDR;
                
                OnBTMessageFromDevice(new CallControlDeviceMessageRX(GetMessageHeader(), msg.GetString()));
                return;
            }
            if (originalMessage.Contains("GET FIRMWARE"))
            {
                var msg = new FirmwareGet(originalMessage);
                _btModule.FirmwareName = msg.Firmware;

                OnBTMessageFromDevice(new CallControlDeviceMessageRX(GetMessageHeader(), msg.GetString()));
                return;
            }
            // "GET REMOTE ADDR" does not contain "GET ADDR" as a substring, so the earlier address
            // check does not catch it.
            if (originalMessage.Contains("GET REMOTE ADDR"))
            {
                var msg = new RemoteAddrGet(originalMessage);
                _btModule.RemoteDevice.DeviceID = msg.ADDR;

                OnBTMessageFromDevice(new CallControlDeviceMessageRX(GetMessageHeader(), msg.GetString()));
                return;
            }
            if (originalMessage.Contains("GET REMOTE NAME"))
            {
                var msg = new RemoteNameGet(originalMessage);
                _btModule.RemoteDevice.Name = msg.Name;

                OnBTMessageFromDevice(new CallControlDeviceMessageRX(GetMessageHeader(), msg.GetString()));
                return;

            }
            if (originalMessage.Contains("GET SWVERSION"))
            {
                var msg = new SWVersionGet(originalMessage);
                _btModule.SWVersion = msg.SWVersion;

                OnBTMessageFromDevice(new CallControlDeviceMessageRX(GetMessageHeader(), msg.GetString()));
                return;
            }
            // Signal quality is the only GET reply that is forwarded as a typed
            // SignalQualityMessage rather than as text. A malformed reply forwards
            // SignalQualityGet's default values of 99.
            if (originalMessage.Contains("GET SIGNAL QUALITY"))
            {
                var msg = new SignalQualityGet(originalMessage);
                _btModule.RemoteDevice.RSSI = msg.RSSI;
                _btModule.RemoteDevice.RXQUAL = msg.RXQUAL;

                OnBTMessageFromDevice(new SignalQualityMessage(GetMessageHeader(), msg.RSSI, msg.RXQUAL));
                return;
            }

            OnBTMessageFromDevice(new CallControlDeviceMessageRX(GetMessageHeader(), "UNKNOWN MESSAGE: " + originalMessage));
        }

        /// <summary>
        /// SET replies are forwarded as the uppercased line itself, without the unknown prefix and
        /// without any change to the module.
        /// </summary>
        private void SetMessageFactory(string originalMessage, string[] tokens)
        {
            var mesg = new CallControlDeviceMessageRX(GetMessageHeader(), originalMessage);
            OnBTMessageFromDevice(mesg);
        }

        /// <summary>
        /// Only lines whose first word is EVENT arrive here, so the subscriber-number branch below
        /// also needs an EVENT prefix.
        /// </summary>
        private void EventMessageFactory(string originalMessage, string[] tokens)
        {
            if (originalMessage.Contains("EVENT STATE"))
            {
                var msg = new StateEvent(originalMessage);
                this._btModule.BTDeviceState = msg.BTState;
                // Pairing is true exactly when the reported HFP state is CONNECTABLE_DISCOVERABLE,
                // so any other state event resets it to false.
                this._btModule.IsPairing = msg.HFPState == HFPState.CONNECTABLE_DISCOVERABLE;

                OnBTMessageFromDevice(new BluetoothDeviceStateMessage(GetMessageHeader(), msg.BTState));
                return;
            }
            if (originalMessage.Contains("EVENT REMOTE SIGNAL"))
            {
                var msg = new RemoteSignalStrengthEvent(originalMessage);
                this._btModule.RemoteDevice.SignalStrength = msg.SignalLevel;

                var m = new RemoteDeviceSignalMessage(GetMessageHeader(), msg.SignalLevel);
                OnBTMessageFromDevice(m);
                return;
            }
            if (originalMessage.Contains("EVENT REMOTE BATTERY"))
            {
                var msg = new RemoteBatteryChargeEvent(originalMessage);
                this._btModule.RemoteDevice.BatteryLevel = msg.BatteryLevel;

                var m = new RemoteDeviceBatteryMessage(GetMessageHeader(),msg.BatteryLevel);
                OnBTMessageFromDevice(m);
                return;
            }
            if (originalMessage.Contains("EVENT REMOTE ROAM"))
            {
                var msg = new RemoteRoamEvent(originalMessage);
                this._btModule.RemoteDevice.IsRoaming = msg.IsRoaming;

                var m = new RemoteDeviceRoamMessage(GetMessageHeader(), msg.IsRoaming);
                OnBTMessageFromDevice(m);
                return;
            }
            if (originalMessage.Contains("EVENT REMOTE SERVICE"))
            {
                var msg = new RemoteServiceEvent(originalMessage);
                this._btModule.RemoteDevice.HasService = msg.HasService;

                var m = new RemoteDeviceServiceMessage(GetMessageHeader(), msg.HasService);
                OnBTMessageFromDevice(m);
                return;
            }

            // - subscriber number voice
            if (originalMessage.Contains("SUBSCRIBER NUMBER VOICE"))
            {
                var msg = new SubscriberNumberVoice(originalMessage);
                this._btModule.RemoteDevice.SubscriberNumber = msg.SubscriberNumber;

                var m = new CallControlDeviceMessageRX(GetMessageHeader(), msg.GetString());
                OnBTMessageFromDevice(m);
                return;
            }

            var mesg = new CallControlDeviceMessageRX(GetMessageHeader(), "UNKNOWN MESSAGE: " + originalMessage);
            OnBTMessageFromDevice(mesg);

        }

        /// <summary>
        /// Each HFP branch wraps the bracketed status text in its own message type and leaves the
        /// module's state untouched.
        /// </summary>
        private void HfpMessageFactory(string originalMessage, string[] tokens)
        {
            if (originalMessage.Contains("DIAL STATUS"))
            {
                OnBTMessageFromDevice(new HfpDialStatusMessage(GetMessageHeader(), ValueExtractor.ExtractValueBetweenBrackets(originalMessage)));

                return;
            }
            if (originalMessage.Contains("TERMINATE CALL"))
            {
                OnBTMessageFromDevice(new HfpTerminateCallStatusMessage(GetMessageHeader(), ValueExtractor.ExtractValueBetweenBrackets(originalMessage)));
                return;
            }
            // The exclusion is needed because "DISCONNECT STATUS" contains "CONNECT STATUS";
            // without it, disconnect replies would be reported as connects.
            if (originalMessage.Contains("CONNECT STATUS") && !originalMessage.Contains("DISCONNECT STATUS"))
            {
                OnBTMessageFromDevice(new HfpConnectStatusMessage(GetMessageHeader(), ValueExtractor.ExtractValueBetweenBrackets(originalMessage)));
                return;
            }
            if (originalMessage.Contains("DISCONNECT STATUS"))
            {
                OnBTMessageFromDevice(new HfpDisconnectStatusMessage(GetMessageHeader(), ValueExtractor.ExtractValueBetweenBrackets(originalMessage)));
                return;
            }
            if (originalMessage.Contains("ANSWER STATUS"))
            {
                OnBTMessageFromDevice(new HfpAnswerStatusMessage(GetMessageHeader(), ValueExtractor.ExtractValueBetweenBrackets(originalMessage)));
                return;
            }
            var mesg = new CallControlDeviceMessageRX(GetMessageHeader(), "UNKNOWN MESSAGE: " + originalMessage);
            OnBTMessageFromDevice(mesg);
        }
        /// <summary>
        /// Example 3,ADB19147,710,-1,TMOBILE,2
        /// </summary>
        /// <param name="originalMessage"></param>
        /// <param name="tokens"></param>

        private void NetMessageFactory(string originalMessage, string[] tokens)
        {
            // - Net op status
            if (originalMessage.Contains("NET OP STATUS"))
            {
                // This branch must come before the NET OP check, since every NET OP STATUS line
                // also contains "NET OP".
                var msg = new NetworkOperatorStatusMessage(GetMessageHeader(), ValueExtractor.ExtractValueBetweenBrackets(originalMessage));
                if (msg != null)
                {
                    // Cops format support is recorded only from a SUCCESS status.
                    this._btModule.SupportsCopsFormat = msg.Status == HfpLibStatus.SUCCESS;
                }

                OnBTMessageFromDevice(msg);
                return;
            }

            // - Net op
            if (originalMessage.Contains("NET OP"))
            {
                var msg = new NetworkOperatorMessage(GetMessageHeader(), ValueExtractor.ExtractValueBetweenBrackets(originalMessage));

                // NET OP and NET REG replies both overwrite the same AccessTechnology, so
                // whichever of the two arrives last wins.
                this._btModule.RemoteDevice.AccessTechnology = msg.AccessTechnology;

                OnBTMessageFromDevice(msg);
                return;
            }

            // - Net reg
            if (originalMessage.Contains("NET REG"))
            {
                var msg = new NetworkRegistrationMessage(GetMessageHeader(), ValueExtractor.ExtractValueBetweenBrackets(originalMessage));

                this._btModule.RemoteDevice.AccessTechnology = msg.AccessTechnology;

                OnBTMessageFromDevice(msg);
                return;
            }
            var mesg = new CallControlDeviceMessageRX(GetMessageHeader(), "UNKNOWN MESSAGE: " + originalMessage);
            OnBTMessageFromDevice(mesg);
        }

        /// <summary>
        /// This is the single exit for all parsed messages, and it runs on the same thread that
        /// called Parse.
        /// </summary>
        private void OnBTMessageFromDevice(Welsaro.Components.Messages.Message message)
        {
            this._btModule.SendMessageToApp(message);
        }

        /// <summary>
        /// Default implementation will do for most messages. It states that the device will not change its GPS coordinates between&
        /// messages and it assumes no time difference between app and device.
        /// </summary>
        /// <returns></returns>
        private MessageHeader GetMessageHeader()
        {
            // A new header is built for each message, so each timestamp is read from
            // SharedCompnentInfo when that line is parsed.
            return new MessageHeader()
            {
                ChannelIndex = ChannelIndex,
                DateTime = SharedCompnentInfo.Instance.NomadDateTimeUtc,
                GPSLat = 0,
                GPSLon = 0,
                IsGPSValid = false,
                TaskID = 0
            };
        }
    }
}
