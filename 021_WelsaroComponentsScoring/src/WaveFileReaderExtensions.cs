namespace Welsaro.Components.Scoring
{
    using System;
    using System.Collections.Generic;
    using NAudio.Wave;

    public static class WaveFileReaderExtensions
    {
        /// <summary>
        /// Reads from the current position to the end; the samples of each frame are kept
        /// interleaved, as WaveFileWriter.WriteSamples takes them.
        /// </summary>
        public static float[] ReadAllSampleFrames(this WaveFileReader reader)
        {
            var samples = new List<float>();
            float[] frame;
            while ((frame = reader.ReadNextSampleFrame()) != null)
            {
                samples.AddRange(frame);
            }
            return samples.ToArray();
        }

        public static double[] ReadAllSampleFramesAsDoubles(this WaveFileReader reader)
        {
            return Array.ConvertAll(reader.ReadAllSampleFrames(), sample => (double)sample);
        }
    }
}
