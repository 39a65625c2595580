using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Miroria.Components.Hardware.Source;
using Miroria.Components.Shared;
using Welsaro.Components.TaskFramework.Devices;
using Xunit;

namespace Welsaro.Tests.Hardware
{
    /// <summary>
    /// Runs 039's Nomad driver against the box stand-in (stubs/native/NomadNativeAPI.c), which lists a
    /// Hydra and a LandLine box. The boxes load their firmware from the working directory, as the
    /// program does from its own folder, so each test works in the output folder.
    /// </summary>
    public class NomadHardwareTests : IDisposable
    {
        private readonly string _previousDirectory = Environment.CurrentDirectory;
        private readonly Dictionary<DeviceIdentifier, IAudioDevice> _devices;

        public NomadHardwareTests()
        {
            // The channels block pool threads while they wait for the box's events.
            ThreadPool.GetMinThreads(out var workers, out var io);
            ThreadPool.SetMinThreads(Math.Max(workers, 32), io);
            Environment.CurrentDirectory = FirmwareExtractor.OutputDirectory;
            _devices = NomadDeviceFactory.Create(true, true);
        }

        public void Dispose()
        {
            // A LandLine box's Dispose is not supported (it throws); it stays open like the program's.
            foreach (var device in _devices.Values.OfType<NomadBluetoothDevice>())
            {
                device.Dispose();
            }
            Environment.CurrentDirectory = _previousDirectory;
        }

        private static void WaitFor(Func<bool> condition, int ms = 10000)
        {
            for (int i = 0; i < ms / 50 && !condition(); i++)
                Thread.Sleep(50);
            Assert.True(condition());
        }


        [DllImport("NomadNativeAPI.dll", CharSet = CharSet.Unicode)]
        private static extern int NomadStandInRingLine(int channel);

        [DllImport("NomadNativeAPI.dll", CharSet = CharSet.Unicode)]
        private static extern int NomadStandInDialedDigits(int channel, char[] digits, int size);

        private BluetoothChannelNomad OpenBluetoothChannel()
        {
            var channel = (BluetoothChannelNomad)_devices.Values.OfType<NomadBluetoothDevice>().Single().AudioChannels[0];
            channel.IsEnabled = true;
            WaitFor(() => channel.BluetoothModule.BTDeviceState == Welsaro.Components.Messages.BluetoothDeviceState.READY);
            return channel;
        }

        [Fact]
        public void BluetoothPairsDialsAndHangsUpThroughTheModule()
        {
            var channel = OpenBluetoothChannel();
            var module = (NomadBTModule)channel.BluetoothModule;
            var messages = new List<Welsaro.Components.Messages.Message>();
            module.MessageFromDevice += (s, e) => { lock (messages) messages.Add(e.Message); };
            var states = new List<Welsaro.Components.Messages.BluetoothDeviceState>();
            module.BTDeviceStateChanged += (s, e) => { lock (states) states.Add(e.Value); };

            module.StartPairing();
            WaitFor(() => module.CCDeviceState == Welsaro.Components.Messages.CallControlDeviceState.READY);
            Assert.True(module.IsPairing);
            WaitFor(() => module.RemoteDevice.DeviceID == "00:02:5B:12:34:56");
            Assert.Equal(Welsaro.Components.Messages.BluetoothDeviceState.PAIRING, states.First());

            module.Dial("5550123");
            WaitFor(() => module.CCDeviceState == Welsaro.Components.Messages.CallControlDeviceState.ACTIVE_CALL);
            Assert.True(module.NeedsHungUp());

            module.Hangup();
            WaitFor(() => module.CCDeviceState == Welsaro.Components.Messages.CallControlDeviceState.READY);
            Assert.Equal(Miroria.Components.Hardware.Interfaces.LEDColor.Blue, channel.ChannelController.LEDColor);
            lock (messages)
            {
                Assert.Contains(messages, m => m is Welsaro.Components.Messages.CallControlDeviceStateMessage);
                Assert.Contains(messages, m => m is Welsaro.Components.Messages.CallControlDeviceMessageRX);
            }
        }

        [Fact]
        public void FactoryListsTheBoxesAndTheirChannels()
        {
            Assert.Equal(new[] { DeviceType.Hydra, DeviceType.LandLine }, _devices.Keys.Select(k => k.DeviceType).ToArray());
            Assert.Equal(new[] { "Hydra", "LandLine" }, _devices.Keys.Select(k => k.DeviceTypeName).ToArray());
            Assert.All(_devices.Values, d => Assert.Equal(4, d.AudioChannels.Length));
            Assert.IsType<BluetoothChannelNomad>(_devices.Values.First().AudioChannels[0]);
            Assert.IsType<LandLineChannelNomad>(_devices.Values.Last().AudioChannels[0]);
            Assert.True(File.Exists(Path.Combine(FirmwareExtractor.OutputDirectory, "HydraConfig.bin")));
        }
    }
}
