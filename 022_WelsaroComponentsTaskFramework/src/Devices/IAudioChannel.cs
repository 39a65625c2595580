using System;
using System.ComponentModel;

namespace Welsaro.Components.TaskFramework.Devices
{
    /// <summary>
    /// Interface for an IAudioChannel, an object supporting audio capabilities (i.e. a LandLine Service).
    /// </summary>
    public interface IAudioChannel : INotifyPropertyChanged
    {
        int HFPVersion { get; set; }
        /// <summary>
        /// An int, like the channelIndex parameters on IAudioDevice, while logical and physical
        /// indices elsewhere are uint, so values need converting between them.
        /// </summary>
        int ChannelIndex { get; set; }
        int InputLevel { get; set; }
        int OutputLevel { get; set; }
        bool IsMDMEnabled { get; set; }
        bool IsEnabled { get; set; }

        string DisplayName { get; set; }
        /// <summary>
        /// Set SourceFilePath before PlaySourceFile(true), which plays the previously specified
        /// source file.
        /// </summary>
        string SourceFilePath { get; set; }
        string RecordFilePath { get; set; }

        /// <summary>
        /// Indicates if the system has the ability to set HardwareAudioInterface.  
        /// This property will always be false if HasVariableAudioInterface is false.
        /// </summary>
        bool HasVariableAudioInterface { get; }

        /// <summary>
        /// Used for setting the AudioInterface (if available).  Will not have any effect if Canization does
        /// not support setting audio interface for the device.  In that case, the device will have one
        /// interface assigned and that interface may not be changed via the software.Note that
        /// modifications to this setting may trigger a stop of audio channel.To determine what 
        /// interfaces are allowed or not allowed, see the Welsaro.Controls.Implementation.Specs 
        /// project.
        /// </summary>
        AudioInterface HardwareAudioInterface { get; set; }

        /// <summary>
        /// Used to get, store and manipulate one or more capture (or recording) buffers for the channel.
        /// </summary>
        IAudioCaptureBuffer CaptureBuffer { get; }

        /// <summary>
        /// Used to enable of disable tone detection for the physical channel.
        /// </summary>
        bool IsToneDetectionEnabled { get; set; }

        /// <summary>
        /// The tone detection configuration for the physical channel.  Contains settings including
        /// frequencies, power levels, etc. for the tone to be detected.
        /// </summary>
        ToneDetectionConfig ToneDetectionConfig { get; }
        /// <summary>
        /// SampleRate below has no setter; rates are changed through this device's SetSampleRate
        /// methods and only read back here.
        /// </summary>
        IAudioDevice AudioDevice { get; }

        /// <summary>
        /// Used to set, and return as read, the sample rate for this channel.  
        /// Note that not all devices are capable of supporting per-channel sample rates.
        /// </summary>
        AudioSampleRate SampleRate { get; }

        /// <summary>
        /// Overdrive, Overrun and Underrun share ChannelEventArgs, so one handler can serve all
        /// three.
        /// </summary>
        event EventHandler<ChannelEventArgs> Overdrive;
        event EventHandler<ChannelEventArgs> Overrun;
        event EventHandler<ChannelEventArgs> Underrun;
        /// <summary>
        /// On a device whose HasHangupToneDetection is false, hangup tone detection is not
        /// supported, so do not rely on this event there.
        /// </summary>
        event EventHandler<EventArgs> HangupToneDetected;

        /// <summary>
        /// Plays the specified DTMF string audio to the channel.
        /// </summary>
        void PlayDTMF(string dtmfString);

        /// <summary>
        /// Plays the previously specified source file to the channel.
        /// </summary>
        void PlaySourceFile(bool enable);

        /// <summary>
        /// Starts the recording of audio from the channel to a file.
        /// </summary>
        void Record(bool enable);

        /// <summary>
        /// Initialize for this IAudioChannel
        /// </summary>
        void Initialize();

        /// <summary>
        /// Stops any activity on this IAudioChannel
        /// </summary>
        void Stop();

        /// <summary>
        /// Returns the current wideband ratio for this IAudioChannel
        /// </summary>
        double GetWidebandRatio();
    }
}
