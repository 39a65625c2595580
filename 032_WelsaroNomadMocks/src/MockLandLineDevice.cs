/*
 * A fake land-line device with four MockLandLineChannel objects at indices 0 through 3, shared
 * between LandLineChannels and AudioChannels. It follows the pattern of the Bluetooth devices: the
 * typed array is built first and the audio array copies its references by position. The serial
 * number is a fixed string and the date code comes from the clock at construction. Lifecycle, LED
 * and sample-rate setters are empty and the rate getter returns 8 kHz for any index.
 */
using Welsaro.Components.TaskFramework.Devices;
using System;

namespace Welsaro.Nomad.Mocks
{
    public class MockLandLineDevice : ILandLineHardware, IDisposable, IAudioDevice, IPhysicalDevice
    {
        public MockLandLineDevice()
        {
            // Passes this device and each index to the channel constructor, which creates a
            // separate MockLandLineModule for every channel.
            LandLineChannels = new ILandLineChannel[] { new MockLandLineChannel(this, 0), new MockLandLineChannel(this, 1), new MockLandLineChannel(this, 2), new MockLandLineChannel(this, 3)};
            // Must follow the line above, since it reads LandLineChannels by index; both arrays
            // then refer to the same four objects.
            AudioChannels = new IAudioChannel[] { LandLineChannels[0], LandLineChannels[1], LandLineChannels[2], LandLineChannels[3] };
            SerialNumber = "L1";
            DateCode = DateTime.Now.ToShortDateString();
        }

        public void Dispose() { }
        public void Initialize() { }
        public void Stop() { }
        /// <summary>
        /// Any channelIndex, valid or not, returns 8 kHz, and the empty setters never change it.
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
        public ILandLineChannel[] LandLineChannels { get; private set; }

        public void SetSampleRatePerChannel(int channelIndex, AudioSampleRate audioSampleRate)
        {
        }

        public void SetSampleRateBySingleChannelIndex(int channelIndex, AudioSampleRate audioSampleRate)
        {
        }
    }
}
