/*
 * Runs WelsaroBTModule through the same power, pairing, call and hang-up sequence as the F2M test,
 * but with the module's bracketed state lines. Besides the order of call-control states, it counts
 * Ring events and checks that a dial status line becomes an HfpDialStatusMessage. Replies come
 * synchronously from the ScriptedBluetoothChannel, and WaitFor polls each resulting state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Welsaro.Components.BTModule;
using Welsaro.Components.Messages;
using Welsaro.Components.Messages.HFP;
using Welsaro.Components.TaskFramework.Devices;
using Xunit;
using static Welsaro.Tests.BTModule.ScriptedBluetoothChannel;
using Message = Welsaro.Components.Messages.Message;

namespace Welsaro.Tests.BTModule
{
    public class WelsaroBTModuleTests
    {
        [Fact]
        public void PowerOnPairConnectDialAnswerAndHangUpFollowTheStateLines()
        {
            Common.WaitBeforeAnswer = TimeSpan.Zero;
            var channel = new ScriptedBluetoothChannel();
            // The firmware name is taken from inside the brackets with its space kept, and state
            // [1] gives READY.
            channel.Answers["GET FIRMWARE"] = new[] { "GET FIRMWARE [WELSARO WA]", "EVENT STATE [1]" };
            // State [2] means pairing; state [3] ends it, leaving call control READY and Bluetooth
            // CONNECTED, as the asserts below show.
            channel.Answers["DO PAIR ON"] = new[] { "EVENT STATE [2]" };
            channel.Answers["DO CONNECT LAST"] = new[] { "EVENT STATE [3]" };
            channel.Answers["DO CALL NUMBER"] = new[] { "EVENT STATE [4]" };
            channel.Answers["DO ANSWER"] = new[] { "EVENT STATE [6]" };
            channel.Answers["DO HANGUP"] = new[] { "EVENT STATE [3]" };
            var module = new WelsaroBTModule(channel, false);
            var messages = new List<Message>();
            module.MessageFromDevice += (s, e) => { lock (messages) messages.Add(e.Message); };
            var rings = 0;
            module.Ring += (s, e) => rings++;
            Func<IEnumerable<Message>> sent = () => { lock (messages) return messages.ToList(); };

            module.PowerOn();
            WaitFor(() => module.IsPowerOn && module.FirmwareName == "WELSARO WA", "power on");
            Assert.Equal(BluetoothDeviceState.READY, module.BTDeviceState);
            module.StartPairing();
            WaitFor(() => module.IsPairing, "pairing");
            module.ConnectToLastDevice();
            WaitFor(() => module.CCDeviceState == CallControlDeviceState.READY && !module.IsPairing, "connected");
            Assert.Equal(BluetoothDeviceState.CONNECTED, module.BTDeviceState);

            // a state line without its bracketed value is dropped; an unknown line goes to the app as text
            channel.Push("EVENT STATE HFP");
            channel.Push("BOGUS LINE");
            // Unlike the F2M device, this module prefixes an unknown line with "UNKNOWN MESSAGE:
            // ".
            WaitFor(() => sent().OfType<CallControlDeviceMessageRX>().Any(m => m.Message == "UNKNOWN MESSAGE: BOGUS LINE"), "unknown line");

            module.Dial("5551234");
            WaitFor(() => module.CCDeviceState == CallControlDeviceState.DIALING, "dialing");
            // The dial status is reported as its own message with status SUCCESS, and state [6]
            // then brings ACTIVE_CALL.
            channel.Push("HFP DIAL STATUS [SUCCESS]");
            channel.Push("EVENT STATE [6]");
            WaitFor(() => module.CCDeviceState == CallControlDeviceState.ACTIVE_CALL, "outgoing call");
            module.Hangup();
            WaitFor(() => module.CCDeviceState == CallControlDeviceState.READY, "hung up");
            // the hangup sequence asks the state again after 4 s before it ends
            Thread.Sleep(4500);

            // This unasked state [5] is the only incoming-call line, so it accounts for RINGING,
            // the single Ring event and the INCOMING_CALL_ESTABLISH state asserted at the end.
            channel.Push("EVENT STATE [5]");
            WaitFor(() => module.CCDeviceState == CallControlDeviceState.RINGING, "ringing");
            module.AnswerIncomingCall();
            WaitFor(() => module.CCDeviceState == CallControlDeviceState.ACTIVE_CALL, "answered");
            module.Hangup();
            WaitFor(() => module.CCDeviceState == CallControlDeviceState.READY, "hung up");

            Assert.Equal(1, rings);
            Assert.Contains("DO CALL NUMBER 5551234", channel.Commands);
            Assert.Equal(HfpLibStatus.SUCCESS, sent().OfType<HfpDialStatusMessage>().Single().Status);
            // Each change appears once and in order across both calls.
            Assert.Equal(new[] { CallControlDeviceState.READY, CallControlDeviceState.DIALING, CallControlDeviceState.ACTIVE_CALL,
                                 CallControlDeviceState.READY, CallControlDeviceState.RINGING, CallControlDeviceState.ACTIVE_CALL,
                                 CallControlDeviceState.READY },
                         sent().OfType<CallControlDeviceStateMessage>().Select(m => m.DeviceState).ToArray());
            Assert.Contains(sent().OfType<BluetoothDeviceStateMessage>(), m => m.DeviceState == BluetoothDeviceState.INCOMING_CALL_ESTABLISH);
        }
    }
}
