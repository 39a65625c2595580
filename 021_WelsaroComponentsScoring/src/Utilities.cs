/*
 * Provides level measurements for WAV files and builders that wrap raw samples in an in-memory WAV
 * reader. Transform uses the builders to feed sample arrays through NAudio providers that need a
 * WaveFormat. Levels are in dB relative to a full-scale sample value of 1.0.
 */
namespace Welsaro.Components.Scoring
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using NAudio.Wave;

    public static class Utilities
    {
        public static double RMSLevel(string input)
        {
            using (var fileReader = new WaveFileReader(input))
            {
                var frames = fileReader.ReadAllSampleFrames();
                // Squares are summed in double; e.g. a constant 0.5 signal gives mean square 0.25,
                // RMS 0.5, and about -6.02 dB. An empty file gives 0/0, so NaN, and pure silence
                // gives negative infinity.
                var rmsLevel = frames.Aggregate<float, double>(0f, (current, f) => current + f * f);
                rmsLevel /= frames.Length;
                rmsLevel = Math.Sqrt(rmsLevel);

                return 20 * Math.Log10(rmsLevel);
            }
        }

        public static double PeakLevel(string input)
        {
            using (var fileReader = new WaveFileReader(input))
            {
                var frames = fileReader.ReadAllSampleFrames();
                // An empty file makes Max throw InvalidOperationException; a peak of 1.0 gives 0
                // dB.
                var maxLevel = frames.Max(f => Math.Abs(f));

                return 20 * Math.Log10(maxLevel);
            }
        }

        public static WaveFileReader CreateWavMemoryFromFrames(WaveFormat format, IEnumerable<double> newFrames)
        {
            var localms = new MemoryStream();
            var floatsToConvert = Array.ConvertAll(newFrames.ToArray(), input => (float) input);
            // WriteSamples encodes each float into the sample format given by format; disposing
            // the writer finalises the WAV header before the bytes are copied.
            using (var localWriter = new WaveFileWriter(localms, format))
            {
                localWriter.WriteSamples(floatsToConvert, 0, floatsToConvert.Length);
            }

            var st = new MemoryStream(localms.ToArray());
            var reader = new WaveFileReader(st);

            return reader;
        }

        public static WaveFileReader CreateWavMemoryFromFrames(WaveFormat format, IEnumerable<float> newFrames)
        {
            var localms = new MemoryStream();

            using (var localWriter = new WaveFileWriter(localms, format))
            {
                // An existing float array is used as is; any other sequence is materialised first.
                var floatsToConvert = newFrames as float[] ?? newFrames.ToArray();
                localWriter.WriteSamples(floatsToConvert.ToArray(), 0, floatsToConvert.Length);
            }

            var st = new MemoryStream(localms.ToArray());
            var reader = new WaveFileReader(st);

            return reader;
        }
    }
}
