using System.Collections.Generic;

namespace Welsaro.Components.TaskFramework.Devices
{
    /// <summary>
    /// An IAudioCaptureBuffer is used for storing audio samples that have been captured off a channel.
    /// </summary>
    public interface IAudioCaptureBuffer
    {
        /// <summary>
        /// A buffer containing the actual samples that were captured.
        /// </summary>
        short[] Data { get; set; }
        /// <summary>
        /// A buffer containing the actual 32bit samples that were captured.
        /// </summary>
        int[] Data32 { get; set; }
        /// <summary>
        /// A list of actual samples captured
        /// </summary>
        List<short> DataList { get; set; }
        /// <summary>
        /// A list of actual 32bit samples captured
        /// </summary>
        List<int> Data32List { get; set; }
        /// <summary>
        /// The sample size in bits (Typically 16)
        /// </summary>
        int SampleBits { get; set; }
        /// <summary>
        /// The capture buffer index used for storing multiple capture buffers per channel.
        /// </summary>
        uint CaptureBufferIndex { get; set; }
        /// <summary>
        /// The length of the capture buffer in seconds
        /// </summary>
        uint LengthSeconds { get; set; }
        /// <summary>
        /// The sample rate in Hertz for the captured samples.
        /// </summary>
        AudioSampleRate SampleRate { get; set; }
        /// <summary>
        /// Initializes the capture buffer
        /// </summary>
        void Initialize();
        /// <summary>
        /// Adds the specified samples into the capture buffer.
        /// </summary>
        void AddSamples(short[] samples);
        /// <summary>
        /// Adds the specified 32-bit samples into the capture buffer.
        /// </summary>
        void AddSamples(int[] samples);
    }
}
