/*
 * Drives the Nomad driver's Bluetooth and LandLine channels through the boxes NomadBoxes opens
 * once, and checks call states, LED colours, levels, playback and recording as the channels report
 * them. The constructor moves the working directory to the firmware output folder and Dispose
 * moves it back, so each test body runs there. Every test instance shares the same device
 * dictionary, so channel state set by one test stays for the next; the tests use different channel
 * indexes of each box. WaitFor polls state that changes on other threads, and the two imported
 * functions read dialed digits from and ring lines in the native library.
 */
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
    /// Hydra and a LandLine box (opened once, see NomadBoxes). The boxes load their files from the
    /// working directory, as the program does from its own folder, so each test works in the output
    /// folder.
    /// </summary>
    public class NomadHardwareTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the caller's
        /// directory, not the output folder.
        /// </summary>
        private readonly string _previousDirectory = Environment.CurrentDirectory;
        private readonly Dictionary<DeviceIdentifier, IAudioDevice> _devices;

        public NomadHardwareTests()
        {
            // Set before NomadBoxes.Devices is first read, so channel file loads made later in the
            // test also resolve against the output folder.
            Environment.CurrentDirectory = FirmwareExtractor.OutputDirectory;
            _devices = NomadBoxes.Devices;
        }

        /// <summary>
        /// xUnit disposes each test class instance after its test, so every test leaves the working
        /// directory as it found it.
        /// </summary>
        public void Dispose()
        {
            Environment.CurrentDirectory = _previousDirectory;
        }

        /// <summary>
        /// Polls every 50 ms for up to ms / 50 rounds (200 with the default 10000 ms), stopping
        /// early once condition holds, then asserts it once more so a state reached after the last
        /// poll still passes; an ms below 50 skips polling and only checks once.
        /// </summary>
        private static void WaitFor(Func<bool> condition, int ms = 10000)
        {
            for (int i = 0; i < ms / 50 && !condition(); i++)
                Thread.Sleep(50);
            Assert.True(condition());
        }


        /// <summary>
        /// With CharSet.Unicode the char buffer is marshalled as UTF-16; the return value is the
        /// number of chars written, which the LandLine dial test uses as the string length.
        /// </summary>
        [DllImport("NomadNativeAPI.dll", CharSet = CharSet.Unicode)]
        private static extern int NomadStandInDialedDigits(int channel, char[] digits, int size);

        /// <summary>
        /// Returns an int the ring test checks: 1 while the line is idle and 0 once the call is
        /// active.
        /// </summary>
        [DllImport("NomadNativeAPI.dll")]
        private static extern int NomadStandInRingLine(int channel);

        private BluetoothChannelNomad OpenBluetoothChannel()
        {
            // Single throws unless exactly one Bluetooth box is open; channel 0 is enabled and the
            // method returns only after its module reports READY.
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
            // Handlers are attached after the module is already READY, so both lists start from
            // the pairing onwards; they are filled on event threads, hence the locks.
            module.MessageFromDevice += (s, e) => { lock (messages) messages.Add(e.Message); };
            var states = new List<Welsaro.Components.Messages.BluetoothDeviceState>();
            module.BTDeviceStateChanged += (s, e) => { lock (states) states.Add(e.Value); };

            // StartPairing leaves the module ready for calls while still pairing, and the remote
            // device id becomes known later, so both are waited for.
            module.StartPairing();
            WaitFor(() => module.CCDeviceState == Welsaro.Components.Messages.CallControlDeviceState.READY);
            Assert.True(module.IsPairing);
            WaitFor(() => module.RemoteDevice.DeviceID == "00:02:5B:12:34:56");
            Assert.Equal(Welsaro.Components.Messages.BluetoothDeviceState.PAIRING, states.First());

            // Dial and Hangup return before the state changes, so each step waits for ACTIVE_CALL
            // or READY before asserting.
            module.Dial("5550123");
            WaitFor(() => module.CCDeviceState == Welsaro.Components.Messages.CallControlDeviceState.ACTIVE_CALL);
            Assert.True(module.NeedsHungUp());

            module.Hangup();
            WaitFor(() => module.CCDeviceState == Welsaro.Components.Messages.CallControlDeviceState.READY);
            // After the call ends the channel's LED is blue.
            Assert.Equal(Miroria.Components.Hardware.Interfaces.LEDColor.Blue, channel.ChannelController.LEDColor);
            lock (messages)
            {
                Assert.Contains(messages, m => m is Welsaro.Components.Messages.CallControlDeviceStateMessage);
                Assert.Contains(messages, m => m is Welsaro.Components.Messages.CallControlDeviceMessageRX);
            }
        }

        [Fact]
        public void LandLineGoesOffHookAndDialsByDtmf()
        {
            // Channel 1 of the LandLine box; Dial sets DIALING before it returns, which the
            // immediate assertion relies on.
            var channel = (LandLineChannelNomad)_devices.Values.OfType<NomadLandLineDevice>().Single().AudioChannels[1];
            var module = channel.LandLineModule;

            channel.Dial("5551");
            Assert.Equal(Welsaro.Components.Messages.CallControlDeviceState.DIALING, module.CCDeviceState);
            var digits = new char[64];
            // The library's record for channel 1 must hold exactly "5551"; the count it returns (4
            // here) bounds the string built from the 64-char buffer.
            Assert.Equal("5551", new string(digits, 0, NomadStandInDialedDigits(1, digits, digits.Length)));
            channel.HangUp();
            Assert.Equal(Welsaro.Components.Messages.CallControlDeviceState.READY, module.CCDeviceState);
        }

        [Fact]
        public void LandLineAnswersARing()
        {
            var channel = (LandLineChannelNomad)_devices.Values.OfType<NomadLandLineDevice>().Single().AudioChannels[2];

            // Ringing idle channel 2 returns 1; the channel answers on its own, so the test waits
            // for ACTIVE_CALL, and a second ring on the active line returns 0.
            Assert.Equal(1, NomadStandInRingLine(2));

            WaitFor(() => channel.LandLineModule.CCDeviceState == Welsaro.Components.Messages.CallControlDeviceState.ACTIVE_CALL);
            Assert.Equal(0, NomadStandInRingLine(2));
            channel.HangUp();
            Assert.Equal(Welsaro.Components.Messages.CallControlDeviceState.READY, channel.LandLineModule.CCDeviceState);
        }

        [Fact]
        public void ChannelLedFollowsTheChannelAndDeviceStates()
        {
            var channel = (BluetoothChannelNomad)_devices.Values.OfType<NomadBluetoothDevice>().Single().AudioChannels[3];
            var led = channel.ChannelController;

            // The interface set before enabling picks the lit colour: Analog gives green, and
            // switching to Wideband while enabled gives white.
            channel.HardwareAudioInterface = AudioInterface.Analog;
            channel.IsEnabled = true;
            Assert.Equal(Miroria.Components.Hardware.Interfaces.LEDColor.Green, led.LEDColor);
            channel.HardwareAudioInterface = AudioInterface.Wideband;
            Assert.Equal(Miroria.Components.Hardware.Interfaces.LEDColor.White, led.LEDColor);
            // The channel's LEDColor and the controller's are compared as integers, the two values
            // being of different types.
            Assert.Equal((int)Miroria.Components.Hardware.Interfaces.LEDColor.White, (int)channel.LEDColor);

            led.HandleBTDeviceState(Welsaro.Components.Messages.BluetoothDeviceState.CONNECTING);
            // Yellow for CONNECTING is waited for, up to 2 s, while the later colours are expected
            // at once.
            WaitFor(() => led.LEDColor == Miroria.Components.Hardware.Interfaces.LEDColor.Yellow, 2000);
            led.HandleBTDeviceState(Welsaro.Components.Messages.BluetoothDeviceState.CONNECTED);
            Assert.Equal(Miroria.Components.Hardware.Interfaces.LEDColor.Blue, led.LEDColor);
            led.HandleLlLedColor(Welsaro.Components.Messages.CallControlDeviceState.NOT_READY);
            Assert.Equal(Miroria.Components.Hardware.Interfaces.LEDColor.Red, led.LEDColor);
            led.HandleLlLedColor(Welsaro.Components.Messages.CallControlDeviceState.ACTIVE_CALL);
            Assert.Equal(Miroria.Components.Hardware.Interfaces.LEDColor.Green, led.LEDColor);

            // Disabling the channel darkens the LED whatever the earlier states were.
            channel.IsEnabled = false;
            Assert.Equal(Miroria.Components.Hardware.Interfaces.LEDColor.Dark, led.LEDColor);
        }

        [Fact]
        public void ChannelSetsLevelsPlaysASourceFileAndRecordsAWav()
        {
            var channel = (BluetoothChannelNomad)_devices.Values.OfType<NomadBluetoothDevice>().Single().AudioChannels[2];
            var source = Path.Combine(Path.GetTempPath(), "nomad-source.wav");
            var record = Path.Combine(Path.GetTempPath(), "nomad-record.wav");
            // 4000 samples of a 1 kHz sine at amplitude 8000, taken at 8000 Hz: half a second of
            // tone.
            var tone = Enumerable.Range(0, 4000).Select(i => (short)(8000 * Math.Sin(2 * Math.PI * 1000 * i / 8000.0))).ToArray();
            WriteWav(source, tone);

            channel.InputLevel = 120;
            channel.OutputLevel = 200;
            Assert.Equal(120, channel.InputLevel);
            Assert.Equal(200, channel.OutputLevel);

            channel.SourceFilePath = source;
            channel.RecordFilePath = record;
            channel.PlaySourceFile(true);
            channel.Record(true);
            // Recording runs for 300 ms of wall time while the file plays; the check below accepts
            // 2000 to 4000 samples (0.25 to 0.5 s at 8 kHz).
            Thread.Sleep(300);
            channel.Record(false);

            var bytes = File.ReadAllBytes(record);
            Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(bytes, 0, 4));
            // Subtracting 44 assumes the standard PCM header; dividing by 2 assumes 16-bit
            // samples.
            var samples = (bytes.Length - 44) / 2;
            Assert.InRange(samples, 2000, 4000);
            // At least one sample above 4000, half the tone's amplitude, shows the played tone
            // reached the recording.
            Assert.Contains(Enumerable.Range(0, samples).Select(i => BitConverter.ToInt16(bytes, 44 + 2 * i)), s => s > 4000);
        }

        [Fact]
        public void BluetoothModuleFactoryPicksTheModuleByFirmware()
        {
            var channel = new Welsaro.Tests.BTModule.ScriptedBluetoothChannel();
            // Two firmware strings give two module types from the same channel.
            Assert.IsType<Welsaro.Components.BTModule.WelsaroBTModule>(BluetoothModuleFactory.CreateBTModule(channel, false, "Welsaro HFP 2.1"));
            Assert.IsType<Welsaro.Components.F2M.F2MDevice>(BluetoothModuleFactory.CreateBTModule(channel, false, "F2M 1.3"));
        }

        private static void WriteWav(string path, short[] samples)
        {
            // Writes the canonical 44-byte PCM header: RIFF size 36 plus data bytes, a 16-byte fmt
            // chunk (format 1, mono, 8000 Hz, byte rate 16000 = 8000 × 2, block align 2, 16 bits),
            // then the data length and the samples little-endian; for the 4000-sample tone that is
            // 8000 data bytes and a RIFF size of 8036.
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(System.Text.Encoding.ASCII.GetBytes("RIFF"));
                writer.Write(36 + samples.Length * 2);
                writer.Write(System.Text.Encoding.ASCII.GetBytes("WAVEfmt "));
                writer.Write(16); writer.Write((short)1); writer.Write((short)1); writer.Write(8000); writer.Write(16000);
                writer.Write((short)2); writer.Write((short)16);
                writer.Write(System.Text.Encoding.ASCII.GetBytes("data"));
                writer.Write(samples.Length * 2);
                foreach (var s in samples) writer.Write(s);
            }
        }

        [Fact]
        public void FactoryListsTheBoxesAndTheirChannels()
        {
            // Keys come back Hydra first, then LandLine; each box has four channels, the Hydra's
            // Bluetooth and the LandLine's LandLine, and opening them left HydraConfig.bin in the
            // output folder.
            Assert.Equal(new[] { DeviceType.Hydra, DeviceType.LandLine }, _devices.Keys.Select(k => k.DeviceType).ToArray());
            Assert.Equal(new[] { "Hydra", "LandLine" }, _devices.Keys.Select(k => k.DeviceTypeName).ToArray());
            Assert.All(_devices.Values, d => Assert.Equal(4, d.AudioChannels.Length));
            Assert.IsType<BluetoothChannelNomad>(_devices.Values.First().AudioChannels[0]);
            Assert.IsType<LandLineChannelNomad>(_devices.Values.Last().AudioChannels[0]);
            Assert.True(File.Exists(Path.Combine(FirmwareExtractor.OutputDirectory, "HydraConfig.bin")));
            // A box released before it was initialized has no channels to release.
            new NomadBluetoothDevice(_devices.Keys.First()).Dispose();
        }
    }
}
