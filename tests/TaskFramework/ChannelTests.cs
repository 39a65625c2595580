/*
 * Checks ChannelMetaData serialization and RemoteDevice change events. MetaData builds one
 * populated instance, which is round-tripped through the log-file dictionary and through an
 * XElement. Each round trip is checked by comparing the re-serialized forms, not property by
 * property. The RemoteDevice tests record each event's argument to check when
 * SignalStrengthChanged and HasServiceChanged fire.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Devices;
using Xunit;

namespace Welsaro.Tests.TaskFramework
{
    public class ChannelTests
    {
        private static ChannelMetaData MetaData()
        {
            return new ChannelMetaData(3, false)
            {
                Make = "Acme", Model = "X1", Role = "Caller", HardwareID = "HW9", NumberToDial = "5550100",
                AudioInterface = AudioInterface.Wideband, BluetoothWaitBeforeAnswer = TimeSpan.FromSeconds(5),
                SessionGuid = Guid.NewGuid(), Dnis = "77", InputLevel = 12
            };
        }

        [Fact]
        public void LogFileDictionaryRoundTripKeepsTheValues()
        {
            var original = MetaData();

            var copy = new ChannelMetaData(original.GetLogFileMetaData());

            Assert.Equal(original.GetLogFileMetaData(), copy.GetLogFileMetaData());
        }

        [Fact]
        public void XElementRoundTripKeepsTheValues()
        {
            var original = MetaData();

            var copy = new ChannelMetaData(original.GetXElement());

            // Only element values are compared, in order, so element names are not checked.
            Assert.Equal(original.GetXElement().Elements().Select(e => e.Value), copy.GetXElement().Elements().Select(e => e.Value));
        }

        [Fact]
        public void SignalStrengthRaisesOnlyOnChangeButMarksAFirstReportOfZero()
        {
            var device = new RemoteDevice();
            var reported = new List<uint>();
            device.SignalStrengthChanged += (s, e) => reported.Add(e.ArgValue);

            // Setting 0 first raises nothing but still sets HasSignalStrength. Setting 4 raises
            // once, and repeating 4 raises nothing, which leaves [4].
            device.SignalStrength = 0;
            device.SignalStrength = 4;
            device.SignalStrength = 4;

            Assert.True(device.HasSignalStrength);
            Assert.Equal(new uint[] { 4 }, reported);
        }

        [Fact]
        public void ServiceRaisesOnEveryReportAndMarksItKnown()
        {
            var device = new RemoteDevice();
            var reported = new List<bool>();
            device.HasServiceChanged += (s, e) => reported.Add(e.ArgValue);

            // HasService starts true with no indicator seen. Every assignment raises the event,
            // even a repeated false, and marks the indicator known.
            Assert.True(device.HasService);
            Assert.False(device.HasServiceIndicator);
            device.HasService = false;
            device.HasService = false;

            Assert.True(device.HasServiceIndicator);
            Assert.Equal(new[] { false, false }, reported);
        }
    }
}
