/*
 * Collects captured audio samples. AddSamples appends 16-bit or 32-bit samples to growable lists.
 * Initialize empties both lists, resets the index and allocates a fixed short array sized from
 * duration and sample rate.
 */
namespace Welsaro.Components.TaskFramework.Devices
{
    using System;
    using System.Collections.Generic;

    public class AudioCaptureBuffer : IAudioCaptureBuffer
    {
        #region IAudioCaptureBuffer
        public short[] Data { get; set; }

        public List<short> DataList { get; set; }

        public uint CaptureBufferIndex { get; set; }

        public uint LengthSeconds { get; set; }

        public AudioSampleRate SampleRate { get; set; }

        public int[] Data32 { get; set; }

        public List<int> Data32List { get; set; }

        public int SampleBits { get; set; }

        /// <summary>
        /// Defaults are ten seconds at Rate8kHz with 16 sample bits; the Data array stays null
        /// until Initialize runs.
        /// </summary>
        public AudioCaptureBuffer()
        {
            SampleRate = AudioSampleRate.Rate8kHz;
            LengthSeconds = 10;
            CaptureBufferIndex = 0;
            SampleBits = 16;
            DataList = new List<short>();
            Data32List = new List<int>();
        }

        public void AddSamples(Int32[] samples)
        {
            Data32List.AddRange(samples);
        }

        public void Initialize()
        {
            DataList.Clear();
            // The array length is LengthSeconds times the numeric value of SampleRate, so the
            // default ten seconds gives ten times that rate value.
            Data = new short[LengthSeconds * (uint)SampleRate];
            CaptureBufferIndex = 0;
            Data32List.Clear();
            Data = new short[LengthSeconds * (uint)SampleRate];
        }

        public void AddSamples(short[] samples)
        {
            DataList.AddRange(samples);
        }

        #endregion // IAudioCaptureBuffer
    }
}
