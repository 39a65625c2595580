/*
 * Resamples WAV files with NAudio. The audio is read into float frames, rebuilt as an in-memory
 * WAV, resampled and written out. The two-argument form rewrites the file in place and only ever
 * raises the rate, while the three-argument form always resamples and writes to a separate path.
 */
using Welsaro.Components.WaveData.Classes;
using NAudio.Wave;

namespace Welsaro.Components.Scoring
{
    public class WaveFileSampleRateHelper
    {
        public static void ConvertWaveFile(string degFilePath, int samplerate)
        {
            var wave = new WaveHeader(degFilePath);
            // Only lower rates are converted. A 44100 Hz file asked for 48000 Hz is rewritten,
            // while a 48000 Hz or 96000 Hz file is left as is, so repeated calls change the file
            // at most once.
            if (wave.SampleRate < samplerate)
            {
                float[] floatArray;
                WaveFormat custom;
                WaveFileReader reader2;
                // The source reader is disposed at the end of this block, before the same path is
                // overwritten further down.
                using (var reader = new WaveFileReader(degFilePath))
                {
                    floatArray = reader.ReadAllSampleFrames();
                    custom = reader.WaveFormat;
                }
                using (WaveFileReader curModifiedFile = Utilities.CreateWavMemoryFromFrames(custom, floatArray))
                {
                    reader2 = Transform.Resample(curModifiedFile, samplerate);
                }
                using (reader2)
                {
                    WaveFileWriter.CreateWaveFile(degFilePath, reader2);
                }
            }

        }

        /// <summary>
        /// Leaves the source file unchanged, and resamples even when the rate already matches or is
        /// higher.
        /// </summary>
        public static void ConvertWaveFile(string degFilePath, string outputFilePath, int samplerate)
        {
            var wave = new WaveHeader(degFilePath);
            float[] floatArray;
            WaveFormat custom;
            WaveFileReader reader2;
            using (var reader = new WaveFileReader(degFilePath))
            {
                floatArray = reader.ReadAllSampleFrames();
                custom = reader.WaveFormat;
            }
            using (WaveFileReader curModifiedFile = Utilities.CreateWavMemoryFromFrames(custom, floatArray))
            {
                reader2 = Transform.Resample(curModifiedFile, samplerate);
            }
            using (reader2)
            {
                WaveFileWriter.CreateWaveFile(outputFilePath, reader2);
            }
        }
    }
}
