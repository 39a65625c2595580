/*
 * A fake audio device that owns four mock channels, indices 0 to 3, and one sample rate shared by
 * all of them. Channels read their rate back through GetSampleRateByChannelIndex, so setting the
 * rate here changes what every channel reports. Stop fans out to each channel.
 */
using System;
using Welsaro.Components.TaskFramework.Devices;

namespace Welsaro.Nomad.Mocks
{
    public class MockAudioDevice : IAudioDevice, IDisposable
    {
        public MockAudioDevice ()
        {
            AudioChannels = new IAudioChannel [] { new MockAudioChannel (this, 0), new MockAudioChannel (this, 1),
                                                   new MockAudioChannel (this, 2), new MockAudioChannel (this, 3) };
        }

        /// <summary>
        /// The protected setter lets a derived device swap in its own channel array after this
        /// constructor has filled it.
        /// </summary>
        public IAudioChannel [] AudioChannels { get; protected set; }

        public string DateCode { get { return "00000000"; } }

        public virtual void Initialize()
        {}

        public AudioSampleRate SampleRate { get; set; }
        
        public string SerialNumber { get { return "00000000"; } }

        public void Stop ()
        {
            foreach (IAudioChannel c in AudioChannels)
            {
                c.Stop();
            }
        }

        public event EventHandler LostHardwareConnection;
        public bool HasHangupToneDetection
        {
            get { return false; }
        }

        public void Dispose()
        {
        }

        public void SetSampleRate(AudioSampleRate audioSampleRate)
        {
            SampleRate = audioSampleRate;
        }

        public AudioSampleRate MaxSampleRate
        {
            get { return AudioSampleRate.Rate96kHz; }
        }

        /// <summary>
        /// Ignores channelIndex: after SetSampleRateByChannelIndex(2, Rate96kHz), asking for
        /// channel 0 also returns Rate96kHz.
        /// </summary>
        public AudioSampleRate GetSampleRateByChannelIndex(int channelIndex)
        {
            return SampleRate;
        }

        public void SetSampleRateByChannelIndex(int channelIndex, AudioSampleRate audioSampleRate)
        {
            SampleRate = audioSampleRate;
        }

        /// <summary>
        /// The per-channel and single-channel rate setters throw NotSupportedException, unlike
        /// SetSampleRateByChannelIndex above.
        /// </summary>
        public void SetSampleRatePerChannel(int channelIndex, AudioSampleRate audioSampleRate)
        {
            throw new NotSupportedException();
        }

        public void SetSampleRateBySingleChannelIndex(int channelIndex, AudioSampleRate audioSampleRate)
        {
            throw new NotSupportedException();
        }
    }
}
