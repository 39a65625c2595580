/*
 * Drives the Bluetooth module end to end against a handsfree phone in range. The manager must
 * report exactly one radio, and discovery must return only that phone's address. After connecting,
 * a dial string is cleaned and sent, and the test checks the call number the phone records and the
 * full AT command sequence it received.
 */
using System;
using System.Linq;
using System.Threading;
using InTheHand.Net.Sockets;
using Welsaro.Components.NativeBT;
using Xunit;

namespace Welsaro.Tests.NativeBT
{
    public class NativeBTTests
    {
        [Fact]
        public void ModuleDiscoversThePhoneConnectsAndDials()
        {
            var manager = new NativeBTManager();
            Assert.Equal(1, manager.BluetoothRadioCount());
            var module = (NativeBTModule)manager.GetModules(1)[0];
            var phone = HandsfreePhone.InRange[0];

            var found = module.DiscoverDevices();
            Assert.Equal(phone.Address.ToString(), found.Single().Address);

            module.Connect(found[0].Address);
            // CR, LF and semicolons are taken out of the number.
            module.Dial("555\r1234;");
            // Dialing completes asynchronously, so this polls up to 100 × 50 ms, about 5 s, for
            // the phone to record a number.
            for (int i = 0; i < 100 && phone.CallNumber == null; i++)
                Thread.Sleep(50);
            Assert.Equal("5551234", phone.CallNumber);
            // Received is read under its lock. The expected list shows indicator queries and
            // event-reporting setup before the dial command.
            lock (phone.Received)
                Assert.Equal(new[] { "AT+CIND=?", "AT+CIND?", "AT+CMER=3,0,0,1", "ATD5551234;" }, phone.Received.ToArray());
        }
    }
}
