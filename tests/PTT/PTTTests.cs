/*
 * Exercises the push-to-talk provider and its fake. The first test follows the required order:
 * discover and wait for the done event, add both devices to a session, start it and wait until
 * both report it started, then press and release PTT on the source. The fake provider's discovery
 * and session events are checked straight after each call, with no waiting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Welsaro.Components.Messages.PTT;
using Welsaro.Components.PTT;
using Xunit;

namespace Welsaro.Tests.PTT
{
    public class PTTTests
    {
        /// <summary>
        /// Polls up to 100 times at 50 ms, about 5 s, then asserts once more, so a timeout fails on
        /// the condition's final value instead of hanging.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(50);
            Assert.True(condition());
        }

        [Fact]
        public void ProviderDiscoversHandsetsAndRunsATalkBurstThroughTheAdapter()
        {
            var provider = new PTTProvider(null);
            var discovered = new ManualResetEvent(false);
            provider.DiscoverDevicesDone += (s, e) => discovered.Set();
            provider.DiscoverDevices();
            // Waits at most 5 s for DiscoverDevicesDone, and AllDevices is only read after it.
            Assert.True(discovered.WaitOne(5000));
            Assert.Equal(new[] { "PTT Handset 1", "PTT Handset 2" }, provider.AllDevices.Select(d => d.Name));
            var source = provider.AllDevices[0];
            var target = provider.AllDevices[1];
            Assert.Equal("1122334450", source.Address);

            // Not in a session yet: the adapter refuses the device as active device.
            Assert.False(source.RequestPTTDown());

            Assert.True(provider.AddDeviceToSession(source) && provider.AddDeviceToSession(target));
            Assert.True(provider.StartSession());
            WaitFor(() => source.IsSessionStarted && target.IsSessionStarted);

            Assert.True(source.RequestPTTDown());
            // After PTT down, the source enters a talk burst while the target only joins the call,
            // and only the source becomes the active device.
            WaitFor(() => source.IsInTalkBurst && target.IsInCall);
            Assert.True(source.IsActiveDevice && !target.IsActiveDevice);

            // Releasing PTT ends the talk burst and clears IsPTTDown, but the source stays in the
            // call.
            Assert.True(source.RequestPTTUp());
            WaitFor(() => !source.IsInTalkBurst);
            Assert.False(source.IsPTTDown);
            Assert.True(source.IsInCall);
        }

        [Fact]
        public void FakeProviderReportsDiscoveryAndSessionEvents()
        {
            var provider = new FakePTTProvider(null);
            var events = new List<PTTEvent>();
            provider.PTTEventRx += (s, e) => events.Add(e.EventType);
            var done = false;
            provider.DiscoverDevicesDone += (s, e) => done = true;

            provider.DiscoverDevices();
            Assert.True(done);
            // The fake provider lists five devices, and the fifth's address pins down how it
            // numbers them.
            Assert.Equal(5, provider.AllDevices.Count);
            Assert.Equal("001122334454", provider.AllDevices[4].Address);

            Assert.True(provider.AddDeviceToSession(provider.AllDevices[0]));
            Assert.True(provider.StartSession());
            Assert.True(provider.EndSession());
            // PTTEventRx carries only session start and end; adding a device raises no event here.
            Assert.Equal(new[] { PTTEvent.SESSION_STARTED, PTTEvent.SESSION_ENDED }, events.ToArray());
        }
    }
}
