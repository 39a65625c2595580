/*
 * Two fake devices implement the Bluetooth, audio and physical device interfaces without touching
 * hardware: MockHydraDevice builds four channels and MockKrakenDevice builds six, each created
 * with the owning device and its own index. Each constructor fills BluetoothChannels first and
 * then builds AudioChannels from that array, so both arrays hold the same channel objects at the
 * same positions. A fixed serial number and a date code read from the clock at construction are
 * the only other values set. Lifecycle, LED and sample-rate calls return without effect, and the
 * sample-rate getter reports 8 kHz for any index.
 */
using System;
using Welsaro.Components.MVVM;
using Welsaro.Components.TaskFramework.Devices;

namespace Welsaro.Nomad.Mocks
{
    public class MockHydraDevice : IBluetoothHardware, IDisposable, IAudioDevice, IPhysicalDevice
    {
        public MockHydraDevice()
        {
            // Each channel receives this device and its index, so the channel at array position i
            // was built with index i; the array length, four, is the channel count callers see.
            BluetoothChannels = new IBluetoothChannel[] { new MockHydraChannel(this, 0), new MockHydraChannel(this, 1), new MockHydraChannel(this, 2), new MockHydraChannel(this, 3) };
            // Reuses the same instances instead of creating new ones, so AudioChannels[2] and
            // BluetoothChannels[2] are one object; BluetoothChannels must be assigned first, or
            // indexing it here would throw on a null array.
            AudioChannels = new IAudioChannel[] { BluetoothChannels[0], BluetoothChannels[1], BluetoothChannels[2], BluetoothChannels[3] };
            SerialNumber = "09020046";
            // Taken once at construction in the current culture's short date format, so two
            // instances created on different days report different values.
            DateCode = DateTime.Now.ToShortDateString();
        }

        public void Dispose() { }
        public void Initialize() { }
        public void Stop() { }
        /// <summary>
        /// Ignores channelIndex, so any index, even a negative or out-of-range one, returns 8 kHz
        /// without throwing; the setters have empty bodies, so this result never changes.
        /// </summary>
        public AudioSampleRate GetSampleRateByChannelIndex(int channelIndex)
        {
            return AudioSampleRate.Rate8kHz;
        }
        public void SetSampleRateByChannelIndex(int channelIndex, AudioSampleRate audioSampleRate) { }
        public void SetSampleRate(AudioSampleRate audioSampleRate) { }
        public AudioSampleRate MaxSampleRate { get; private set; }
        public IAudioChannel[] AudioChannels { get; private set; }
        public String SerialNumber { get; private set; }
        public string DateCode { get; private set; }
        public bool HasHangupToneDetection { get; private set; }
        public event EventHandler LostHardwareConnection;
        public void LEDEnable(int physicalIndex, bool enable) { }
        public String DeviceName { get; private set; }
        public uint PhysicalChannelCount { get; private set; }
        public PhysicalDeviceCaps Caps { get; private set; }
        public event DeviceMessageStringDelegate MessageToDevice;
        public event DeviceMessageStringDelegate MessageFromDevice;
        public void InitializeBT() { }
        public void StopBT() { }
        public IBluetoothChannel[] BluetoothChannels { get; private set; }

        public void SetSampleRatePerChannel(int channelIndex, AudioSampleRate audioSampleRate)
        {
        }

        public void SetSampleRateBySingleChannelIndex(int channelIndex, AudioSampleRate audioSampleRate)
        {
        }
    }

    public class MockKrakenDevice : IBluetoothHardware, IDisposable, IAudioDevice, IPhysicalDevice
    {
        public MockKrakenDevice()
        {
            // Same layout as the Hydra device but with six channels, indices 0 through 5.
            BluetoothChannels = new IBluetoothChannel[] { new MockKrakenChannel(this, 0), new MockKrakenChannel(this, 1), new MockKrakenChannel(this, 2), new MockKrakenChannel(this, 3), new MockKrakenChannel(this, 4), new MockKrakenChannel(this, 5) };
            // Copies the references by position from BluetoothChannels, so adding a channel to one
            // array without the other would break the index match between them.
            AudioChannels = new IAudioChannel[] { BluetoothChannels[0], BluetoothChannels[1], BluetoothChannels[2], BluetoothChannels[3], BluetoothChannels[4], BluetoothChannels[5] };
            SerialNumber = "10000004";
            DateCode = DateTime.Now.ToShortDateString();
        }

        public void Dispose() { }
        public void Initialize() { }
        public void Stop() { }
        /// <summary>
        /// As with the Hydra device, any index returns 8 kHz and no setter changes it.
        /// </summary>
        public AudioSampleRate GetSampleRateByChannelIndex(int channelIndex)
        {
            return AudioSampleRate.Rate8kHz;
        }
        public void SetSampleRateByChannelIndex(int channelIndex, AudioSampleRate audioSampleRate) { }
        public void SetSampleRate(AudioSampleRate audioSampleRate) { }
        public AudioSampleRate MaxSampleRate { get; private set; }
        public IAudioChannel[] AudioChannels { get; private set; }
        public String SerialNumber { get; private set; }
        public string DateCode { get; private set; }
        public bool HasHangupToneDetection { get; private set; }
        public event EventHandler LostHardwareConnection;
        public void LEDEnable(int physicalIndex, bool enable) { }
        public String DeviceName { get; private set; }
        public uint PhysicalChannelCount { get; private set; }
        public PhysicalDeviceCaps Caps { get; private set; }
        public event DeviceMessageStringDelegate MessageToDevice;
        public event DeviceMessageStringDelegate MessageFromDevice;
        public void InitializeBT() { }
        public void StopBT() { }
        public IBluetoothChannel[] BluetoothChannels { get; private set; }

        public void SetSampleRatePerChannel(int channelIndex, AudioSampleRate audioSampleRate)
        {
        }

        public void SetSampleRateBySingleChannelIndex(int channelIndex, AudioSampleRate audioSampleRate)
        {
        }
    }
}
