using System;

namespace Welsaro.Components.TaskFramework.Devices
{
    /// <summary>
    /// Physical audio device interface.
    /// </summary>
    public interface IAudioDevice : IDisposable
    {
        AudioSampleRate MaxSampleRate { get; }
        IAudioChannel[] AudioChannels { get; }

        string SerialNumber { get; }
        string DateCode { get; }

        /// <summary>
        /// Indicates whether or not this device supports hangup tone detection.
        /// </summary>
        bool HasHangupToneDetection { get; }
        /// <summary>
        /// Plain EventHandler, so handlers learn only the sender and get no detail about the lost
        /// connection.
        /// </summary>
        event EventHandler LostHardwareConnection;

        /// <summary>
        /// General setup and initialization.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Stops any channel activity.
        /// </summary>
        void Stop();

        /// <summary>
        /// Returns the sample rate for this channel.
        /// </summary>
        AudioSampleRate GetSampleRateByChannelIndex(int channelIndex);

        /// <summary>
        /// Sets the sample rate for all channels.
        /// </summary>
        void SetSampleRateByChannelIndex(int channelIndex, AudioSampleRate audioSampleRate);

        /// <summary>
        /// Sets the sample rate on the specified audio channel only.
        /// </summary>
        void SetSampleRatePerChannel(int channelIndex, AudioSampleRate audioSampleRate);

        /// <summary>
        /// Takes no channel index, so it sets one rate for the whole device.
        /// </summary>
        void SetSampleRate(AudioSampleRate audioSampleRate);

        /// <summary>
        /// Which channels each channel-indexed setter affects is stated in its own summary; choose
        /// the method by that scope.
        /// </summary>
        void SetSampleRateBySingleChannelIndex(int channelIndex, AudioSampleRate audioSampleRate);
    }
}
