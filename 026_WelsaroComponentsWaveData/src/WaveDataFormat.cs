/*
 * Holds the header values WaveFileReader reads at fixed offsets; nothing here validates them.
 */
using System;

namespace Welsaro.Components.WaveData
{
    public class WaveDataFormat
    {

        public uint ChannelCount { get; set; }
        public uint RawSampleRate { get; set; }
        public WaveSampleRate SampleRate { get; set; }
        public uint ByteRate { get; set; }
        public uint BlockAlign { get; set; }
        public uint BitsPerSample { get; set; }
        public Int64 DataSampleCount { get; set; }

    }
}
