namespace Welsaro.Components.TaskFramework.Devices
{
    /// <summary>
    /// Each value is the rate in hertz, so a cast to uint gives samples per second, e.g. Rate16kHz
    /// gives 16000; Rate11kHz and Rate22kHz hold 11025 and 22050.
    /// </summary>
    public enum AudioSampleRate : uint
    {
        /// <summary>
        /// An audio sample rate of 8kHz
        /// </summary>
        Rate8kHz = 8000,
        /// <summary>
        /// An audio sample rate of 11.025kHz
        /// </summary>
        Rate11kHz = 11025,
        /// <summary>
        /// An audio sample rate of 16kHz
        /// </summary>
        Rate16kHz = 16000,
        /// <summary>
        /// An audio sample rate of 22.05kHz
        /// </summary>
        Rate22kHz = 22050,
        /// <summary>
        /// An audio sample rate of 32kHz
        /// </summary>
        Rate32kHz = 32000,
        /// <summary>
        /// An audio sample rate of 44.1kHz
        /// </summary>
        Rate44kHz = 44100,
        /// <summary>
        /// An audio sample rate of 48kHz
        /// </summary>
        Rate48kHz = 48000,
        /// <summary>
        /// An audio sample rate of 64kHz
        /// </summary>
        Rate64kHz = 64000,
        /// <summary>
        /// An audio sample rate of 96kHz
        /// </summary>
        Rate96kHz = 96000
    };
}
