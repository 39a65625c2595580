/*
 * Runs the F2M device through power-on, pairing, connection, an outgoing call, an incoming call
 * and two hang-ups, with a ScriptedBluetoothChannel supplying the module's state lines. Each step
 * either calls the device or pushes a line, then polls a device property with WaitFor until that
 * line has been handled. Messages the device raises are gathered under a lock and read back as
 * snapshots through sent. The final asserts check the order of the call-control state changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Welsaro.Components.F2M;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework.Devices;
using Xunit;
using static Welsaro.Tests.BTModule.ScriptedBluetoothChannel;
using Message = Welsaro.Components.Messages.Message;

namespace Welsaro.Tests.BTModule
{
    public class F2MDeviceTests
    {
        [Fact]
        public void PowerOnPairConnectDialAnswerAndHangUpFollowTheStateLines()
        {
            // WaitBeforeAnswer is static, so setting it to zero holds for every later test as
            // well.
            Common.WaitBeforeAnswer = TimeSpan.Zero;
            var channel = new ScriptedBluetoothChannel();
            // Keys are command prefixes; the name in the firmware line comes back with its space
            // removed, as WAHEADSET.
            channel.Answers["GET FIRMWARE"] = new[] { "GET FIRMWARE WA HEADSET" };
            // Power-on answers with HFP state 1, which the device reads as READY.
            channel.Answers["DO POWER ON"] = new[] { "EVENT POWER ON", "EVENT STATE HFP 1 - READY" };
            channel.Answers["DO PAIR ON"] = new[] { "EVENT PAIR ON" };
            // Connecting ends pairing and reaches HFP state 3, which the device reads as CONNECTED
            // and allows dialling.
            channel.Answers["DO CONNECT HFP"] = new[] { "EVENT PAIR OFF", "EVENT STATE HFP 3 - CONNECTED" };
            channel.Answers["DO CALL NUMBER"] = new[] { "EVENT STATE HFP 4 - OUTGOING CALL ESTABLISH" };
            channel.Answers["DO ANSWER"] = new[] { "EVENT STATE HFP 6 - ACTIVE CALL" };
            channel.Answers["DO HANGUP"] = new[] { "EVENT STATE HFP 3 - CONNECTED" };
            var device = new F2MDevice(channel, false);
            var messages = new List<Message>();
            device.MessageFromDevice += (s, e) => { lock (messages) messages.Add(e.Message); };
            Func<IEnumerable<Message>> sent = () => { lock (messages) return messages.ToList(); };

            device.PowerOn();
            WaitFor(() => device.IsPowerOn && device.BTDeviceState == BluetoothDeviceState.READY, "power on");
            Assert.Equal("WAHEADSET", device.FirmwareName);
            device.StartPairing();
            WaitFor(() => device.IsPairing, "pairing");
            device.ConnectToLastDevice();
            WaitFor(() => device.CanDial && !device.IsPairing, "connected");
            Assert.Equal(CallControlDeviceState.READY, device.CCDeviceState);

            // a state line with a state that is no number is logged and dropped; an unknown line goes to the app as text
            channel.Push("EVENT STATE HFP X - BROKEN");
            channel.Push("BOGUS LINE");
            WaitFor(() => sent().OfType<CallControlDeviceMessageRX>().Any(m => m.Message == "BOGUS LINE"), "unknown line");

            // The number is appended to the command, and the scripted state 4 puts the device in
            // DIALING.
            device.Dial("5551234");
            WaitFor(() => device.CCDeviceState == CallControlDeviceState.DIALING, "dialing");
            channel.Push("EVENT STATE HFP 6 - ACTIVE CALL");
            WaitFor(() => device.CCDeviceState == CallControlDeviceState.ACTIVE_CALL, "outgoing call");
            Assert.False(device.CanDial);
            device.Hangup();
            WaitFor(() => device.CCDeviceState == CallControlDeviceState.READY, "hung up");
            // the hangup sequence checks the state again after 2 s before it ends
            Thread.Sleep(2500);

            // RING is reported as a RING_EVENT message, and state 5 then brings RINGING.
            channel.Push("EVENT RING");
            channel.Push("EVENT STATE HFP 5 - INCOMING CALL ESTABLISH");
            WaitFor(() => device.CCDeviceState == CallControlDeviceState.RINGING, "ringing");
            device.AnswerIncomingCall();
            WaitFor(() => device.CCDeviceState == CallControlDeviceState.ACTIVE_CALL, "answered");
            device.Hangup();
            WaitFor(() => device.CCDeviceState == CallControlDeviceState.READY, "hung up");

            Assert.Equal(BluetoothDeviceState.CONNECTED, device.BTDeviceState);
            Assert.Contains("DO CALL NUMBER 5551234", channel.Commands);
            Assert.Contains(sent().OfType<CallControlEventMessage>(), m => m.EventType == CallControlEventType.RING_EVENT);
            // Every call-control change is reported exactly once and in order, and the dropped
            // state line adds none.
            Assert.Equal(new[] { CallControlDeviceState.READY, CallControlDeviceState.DIALING, CallControlDeviceState.ACTIVE_CALL,
                                 CallControlDeviceState.READY, CallControlDeviceState.RINGING, CallControlDeviceState.ACTIVE_CALL,
                                 CallControlDeviceState.READY },
                         sent().OfType<CallControlDeviceStateMessage>().Select(m => m.DeviceState).ToArray());
            // The Bluetooth side reports the SCO state during a call.
            Assert.Contains(sent().OfType<BluetoothDeviceStateMessage>(), m => m.DeviceState == BluetoothDeviceState.ACTIVE_CALL_SCO);
        }
    }
}
