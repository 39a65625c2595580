/*
 * Parses an EVENT STATE line. The single bracketed number is read as a WelsaroBTState and mapped
 * to both an HFP state and a BluetoothDeviceState, and the HFP state's enum name is kept as text.
 * MessageParser stores BTState on the module, uses HFPState to set the pairing flag, and forwards
 * a message built from BTState. GetString renders the event back as "EVENT STATE", followed by the
 * profile, the HFP state's number and its name.
 */
using System;
using System.Text;
using Welsaro.Components.Messages;

namespace Welsaro.Components.BTModule
{
    public class StateEvent:EventMessage
    {
        private readonly HFPState _hfpState;
        private readonly Profile _profile;
        private readonly string _stateName;

        internal Profile Profile
        {
            get { return _profile; }
        }

        internal HFPState HFPState
        {
            get { return _hfpState; }
        }

        internal BluetoothDeviceState BTState { get; private set; }

        internal string StateName
        {
            get { return _stateName; }
        }

        public StateEvent(string message)
        {
            // The profile is fixed to HFP, and GetString prints it as the text "HFP".
            _profile = Profile.HFP;

            if (_profile != Profile.HFP) return;

            //Brokin the message into not used - [value] - result nt used
            var splits = message.Substring(message.IndexOf('[')).Split(new[]{'[',']'}, StringSplitOptions.RemoveEmptyEntries);
            
            // Exactly one bracketed piece is accepted; for example, "EVENT STATE [4]" gives ["4"].
            // With zero or several pieces the state is UNKNOWN, BTState keeps its default, and
            // _stateName stays null, which GetString prints as empty text. A line without '['
            // makes Substring throw instead.
            if (splits.Length != 1)
            {
                _hfpState = HFPState.UNKNOWN;
                return;
            }

            int value;

            // A non-numeric piece skips the switch, which leaves both states at their default enum
            // values; the name is still computed below.
            if (int.TryParse(splits[0], out value))
            {
                // The first eight states have HFP states of the same name. The rest have no HFP
                // counterpart and record HFPState.UNKNOWN.
                switch ((WelsaroBTState)value)
                {
                    case    WelsaroBTState.INITIALIZING:
                        _hfpState = HFPState.INITIALIZING;
                        BTState = BluetoothDeviceState.INITIALIZING;
                        break;
                    case WelsaroBTState.CONNECTABLE:
                        _hfpState = HFPState.CONNECTABLE;
                        BTState = BluetoothDeviceState.READY;
                        break;
                    // Discoverable still maps to READY for the app; the difference survives
                    // only in the HFP state used to set the pairing flag.
                    case WelsaroBTState.CONNECTABLE_DISCOVERABLE:
                        _hfpState = HFPState.CONNECTABLE_DISCOVERABLE;
                        BTState = BluetoothDeviceState.READY;
                        break;
                    case WelsaroBTState.CONNECTED:
                        _hfpState = HFPState.CONNECTED;
                        BTState = BluetoothDeviceState.CONNECTED;
                        break;
                    case WelsaroBTState.OUTGOING_CALL_ESTABLISH:
                        _hfpState = HFPState.OUTGOING_CALL_ESTABLISH;
                        BTState = BluetoothDeviceState.OUTGOING_CALL_ESTABLISH;
                        break;
                    case WelsaroBTState.INCOMING_CALL_ESTABLISH:
                        _hfpState = HFPState.INCOMING_CALL_ESTABLISH;
                        BTState = BluetoothDeviceState.INCOMING_CALL_ESTABLISH;
                        break;
                    case WelsaroBTState.ACTIVE_CALL_SCO:
                        _hfpState = HFPState.ACTIVE_CALL_SCO;
                        BTState = BluetoothDeviceState.ACTIVE_CALL_SCO;
                        break;
                    case WelsaroBTState.ACTIVE_CALL_NO_SCO:
                        _hfpState = HFPState.ACTIVE_CALL_NO_SCO;
                        BTState = BluetoothDeviceState.ACTIVE_CALL_NO_SCO;
                        break;
                    // For three-way calls and calls on hold, only BTState carries the detail.
                    // HFPState is UNKNOWN, so the pairing flag derived from it is false.
                    case  WelsaroBTState.THREE_WAY_CALL_WAITING:
                        _hfpState = HFPState.UNKNOWN;
                        BTState = BluetoothDeviceState.THREE_WAY_CALL_WAITING;
                        break;
                    case WelsaroBTState.THREE_WAY_CALL_ON_HOLD:
                        _hfpState = HFPState.UNKNOWN;
                        BTState = BluetoothDeviceState.THREE_WAY_CALL_ON_HOLD;
                        break;
                    case WelsaroBTState.THREE_WAY_MULTICALL:
                        _hfpState = HFPState.UNKNOWN;
                        BTState = BluetoothDeviceState.THREE_WAY_MULTI_CALL;
                        break;
                    case WelsaroBTState.INCOMING_CALL_ON_HOLD:
                        _hfpState = HFPState.UNKNOWN;
                        BTState = BluetoothDeviceState.INCOMING_CALL_ON_HOLD;
                        break;
                    // Test mode and low battery are both reported as INITIALIZING, so the app sees
                    // them the same as startup.
                    case WelsaroBTState.TEST_MODE:
                        _hfpState = HFPState.UNKNOWN;
                        BTState = BluetoothDeviceState.INITIALIZING;
                        break;
                    case WelsaroBTState.LOW_BATTERY:
                        _hfpState = HFPState.UNKNOWN;
                        BTState = BluetoothDeviceState.INITIALIZING;
                        break;
                    // An integer outside the listed cases leaves both states at their defaults.
                    default:
                        break;
                }
            }
            // The name follows the final HFP state, so it is "UNKNOWN" for any three-way or
            // on-hold call state.
            var sb = new StringBuilder();
            sb.Append(Enum.GetName(typeof(HFPState), _hfpState));
            _stateName = sb.ToString();
        }

        public override string GetString()
        {
            return string.Format("{0} {1} {2} {3} {4}", base.GetString(), "STATE", _profile, (int)_hfpState, _stateName);
        }
    }
}
