/*
 * Offers static audio-processing helpers built on NAudio: resampling, gain change in decibels,
 * padding and trimming samples at the start, and FIR filtering via FirFilter and FftFirFilter.
 * Most helpers come in several overloads that take a file path, a WaveFileReader, or raw float or
 * double samples. In-memory overloads render into a MemoryStream, copy its bytes into a fresh
 * stream, and return a new WaveFileReader positioned at the start, leaving the caller's input
 * reader open. Filters that take a coefficients filename read one number per line and, if the path
 * does not exist, look for the same file name in the directory of this assembly.
 */
namespace Welsaro.Components.Scoring
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using NAudio.Wave;

    public class Transform
    {
        /// <summary>
        /// Decodes the input through Media Foundation, so non-WAV inputs are accepted, and writes a
        /// WAV at the new rate; the return value is the input's original sample rate, not the new
        /// one.
        /// </summary>
        public static int Resample(string input, string output, int sampleRate)
        {
            using (var fileReader = new MediaFoundationReader(input))
            using (var newFileReader = new MediaFoundationResampler(fileReader, sampleRate))
            {
                WaveFileWriter.CreateWaveFile(output, newFileReader);

                return fileReader.WaveFormat.SampleRate;
            }
        }

        /// <summary>
        /// The caller keeps ownership of the input reader; only the resampler is disposed here, and
        /// the returned reader is owned by the caller.
        /// </summary>
        public static WaveFileReader Resample(WaveFileReader wave, int sampleRate)
        {
            using (var newFileReader = new MediaFoundationResampler(wave, sampleRate))
            {
                var ms = new MemoryStream();
                WaveFileWriter.WriteWavFileToStream(ms, newFileReader);

                // The bytes are copied into a new stream so the returned reader starts reading at
                // position 0.
                var st = new MemoryStream(ms.ToArray());
                var reader = new WaveFileReader(st);

                return reader;
            }
        }

        /// <summary>
        /// VolumeWaveProvider16 works on 16-bit PCM, so the decoded input must be in that format.
        /// </summary>
        public static void AdjustGain(string input, string output, double gainDb)
        {
            using (var fileReader = new MediaFoundationReader(input))
            {
                var volume = new VolumeWaveProvider16(fileReader);
                // Decibels to linear amplitude: +6 dB gives about 1.995, -6 dB about 0.501, 0 dB
                // exactly 1.
                var linearVolume = (float)Math.Pow(10, gainDb / 20.0);
                volume.Volume = linearVolume;

                WaveFileWriter.CreateWaveFile(output, volume);
            }
        }

        public static WaveFileReader AdjustGain(WaveFileReader wave, double gainDb)
        {
            var volume = new VolumeWaveProvider16(wave);
            var linearVolume = (float)Math.Pow(10, gainDb / 20.0);
            volume.Volume = linearVolume;

            var ms = new MemoryStream();            
            WaveFileWriter.WriteWavFileToStream(ms, volume);

            var st = new MemoryStream(ms.ToArray());
            var reader = new WaveFileReader(st);
            return reader;
        }
        
        /// <summary>
        /// Samples are first encoded in the given format, scaled, re-read and decoded, so the
        /// output carries that format's quantisation.
        /// </summary>
        public static IEnumerable<float> AdjustGain(IEnumerable<float> samples, double gainDb, WaveFormat format)
        {
            using (var memWavFileReader = Utilities.CreateWavMemoryFromFrames(format, samples))
            {
                var volume = new VolumeWaveProvider16(memWavFileReader);
                var linearVolume = (float)Math.Pow(10, gainDb / 20.0);
                volume.Volume = linearVolume;

                //Volume to Memory
                var ms = new MemoryStream();
                WaveFileWriter.WriteWavFileToStream(ms, volume);

                var st = new MemoryStream(ms.ToArray());
                var reader = new WaveFileReader(st);

                return reader.ReadAllSampleFrames();
            }
        }

        public static IEnumerable<float> AdjustGain(IEnumerable<double> samples, double gainDb, WaveFormat format)
        {
            // Near-zero gain skips the WAV round trip entirely and just narrows each value to
            // float.
            if (Math.Abs(gainDb - 0) < 0.00000000001)
            {
                return samples.ToList().ConvertAll(input => (float) input);
            }
            using (var memWavFileReader = Utilities.CreateWavMemoryFromFrames(format, samples))
            {
                var volume = new VolumeWaveProvider16(memWavFileReader);
                var linearVolume = (float)Math.Pow(10, gainDb / 20.0);
                volume.Volume = linearVolume;

                //Volume to Memory
                var ms = new MemoryStream();
                WaveFileWriter.WriteWavFileToStream(ms, volume);

                var st = new MemoryStream(ms.ToArray());
                var reader = new WaveFileReader(st);

                return reader.ReadAllSampleFrames();
            }
        }

        public static IEnumerable<double> AdjustGainReturnDouble(IEnumerable<double> samples, double gainDb, WaveFormat format)
        {
            // At 0 dB the same input sequence is returned unchanged rather than a copy.
            if (Math.Abs(gainDb - 0) < 0.00000000001)
            {
                return samples;
            }
            using (var memWavFileReader = Utilities.CreateWavMemoryFromFrames(format, samples))
            {
                var volume = new VolumeWaveProvider16(memWavFileReader);
                var linearVolume = (float)Math.Pow(10, gainDb / 20.0);
                volume.Volume = linearVolume;

                //Volume to Memory
                var ms = new MemoryStream();
                WaveFileWriter.WriteWavFileToStream(ms, volume);

                var st = new MemoryStream(ms.ToArray());
                var reader = new WaveFileReader(st);

                return reader.ReadAllSampleFramesAsDoubles();
            }
        }

        /// <summary>
        /// Prepends the given number of pad values to all frames of the reader; padding is added at
        /// the start only.
        /// </summary>
        public static IEnumerable<double> PadSamples(WaveFileReader wave, int samples, double valueToPad = 0.0)
        {
            return Enumerable.Repeat(valueToPad, samples).Concat(wave.ReadAllSampleFramesAsDoubles());
        }

        public static IEnumerable<float> PadSamples(WaveFileReader wave, int samples, float valueToPad = 0.0f)
        {
            return Enumerable.Repeat(valueToPad, samples).Concat(wave.ReadAllSampleFrames());
        }

        /// <summary>
        /// Grows the array in place, e.g. [a,b,c] with samples 2: resize to [a,b,c,0,0], shift to
        /// [a,b,a,b,c] (Array.Copy handles the overlap), then fill to [v,v,a,b,c].
        /// </summary>
        public static void PadSamples(ref double[] wave, int samples, float valueToPad = 0.0f)
        {
            Array.Resize(ref wave, wave.Length + samples);
            Array.Copy(wave, 0, wave, samples, wave.Length - samples);
            // Array.Copy widens the float pad values to double while copying.
            Array.Copy(Enumerable.Repeat(valueToPad, samples).ToArray(), 0, wave, 0, samples);
        }

        /// <summary>
        /// Shifts left then shrinks, e.g. [a,b,c,d] trimmed by 1 becomes [b,c,d,d] then [b,c,d]; a
        /// count larger than the array length makes Array.Copy throw.
        /// </summary>
        public static void TrimSamples(ref double[] wave, int samplesFromStart)
        {
            Array.Copy(wave, samplesFromStart, wave, 0, wave.Length - samplesFromStart);
            Array.Resize(ref wave, wave.Length - samplesFromStart);
        }

        public static IEnumerable<float> TrimSamples(IEnumerable<float> wave, int samplesFromStart)
        {
            // Skip is deferred, and trimming more samples than exist yields an empty sequence
            // rather than an error.
            return wave.Skip(samplesFromStart);
        }

        public static IEnumerable<float> TrimSamples(WaveFileReader wave, int samplesFromStart)
        {
            return wave.ReadAllSampleFrames().Skip(samplesFromStart);
        }

        /// <summary>
        /// Writes the remaining float samples in the original wave format to memory; disposing the
        /// writer before ToArray makes it finish the header, and MemoryStream.ToArray still works
        /// after the stream is closed.
        /// </summary>
        public static WaveFileReader TrimSamples(WaveFileReader wave, int samplesFromStart, bool reader = true)
        {
            var newFramesTrimmed = wave.ReadAllSampleFrames().Skip(samplesFromStart);

            var localms = new MemoryStream();
            using (var localWriter = new WaveFileWriter(localms, wave.WaveFormat))
            {
                var floatsToConvert = newFramesTrimmed as float[] ?? newFramesTrimmed.ToArray();
                localWriter.WriteSamples(floatsToConvert, 0, floatsToConvert.Length);
            }

            var st = new MemoryStream(localms.ToArray());
            var newRead = new WaveFileReader(st);

            return newRead;
        }

        /// <summary>
        /// The writer owns the FileStream and closes it when disposed; an existing output file is
        /// overwritten.
        /// </summary>
        public static void TrimSamples(string input, string output, int samplesFromStart)
        {
            using (var fileReader = new WaveFileReader(input))
            {
                var samples = fileReader.ReadAllSampleFrames().Skip(samplesFromStart).ToArray();
                using (var writer = new WaveFileWriter(new FileStream(output, FileMode.Create), fileReader.WaveFormat))
                {
                    writer.WriteSamples(samples, 0, samples.Length);
                }
            }
        }

        public static IEnumerable<double> ApplyFirFilter(string input, IEnumerable<double> coefficients)
        {
            using (var reader = new WaveFileReader(input))
            {
                var frames = reader.ReadAllSampleFramesAsDoubles();
                return FirFilter.ProcessParallel(frames, coefficients);
            }
        }

        public static IEnumerable<double> ApplyFirFilter(double[] input, string coefficients)
        {
            if (!File.Exists(coefficients))
            {
                coefficients = Path.Combine(GetApplicationDirectory(),Path.GetFileName(coefficients));
            }
            
            // Each line must parse as a number under the current culture; a blank or non-numeric
            // line throws FormatException.
            var coefs = File.ReadAllLines(coefficients).Select(Convert.ToDouble).ToArray();
            return FirFilter.ProcessParallel(input, coefs);
        }

       
        public static void ApplyFirFilter(string input, string output, IEnumerable<double> coefficients)
        {
            using (var reader = new WaveFileReader(input))
            { 
                var frames = reader.ReadAllSampleFramesAsDoubles();
                var arr = coefficients.ToArray();
                // Filtered doubles are narrowed to float because WriteSamples takes floats; the
                // output keeps the input's wave format.
                var filtered = Array.ConvertAll(FirFilter.ProcessParallel(frames, arr).ToArray(), d => (float)d);
                using (var writer = new WaveFileWriter(new FileStream(output, FileMode.Create), reader.WaveFormat))
                {
                    writer.WriteSamples(filtered, 0, filtered.Length);
                }
            }
        }

        public static void ApplyFirFilter(string input, string output, string coefficientsFilename)
        {
            if (!File.Exists(coefficientsFilename))
            {
                coefficientsFilename = Path.Combine(GetApplicationDirectory(), Path.GetFileName(coefficientsFilename));
            }

           
            var coefficients = File.ReadAllLines(coefficientsFilename).Select(Convert.ToDouble);

            ApplyFirFilter(input, output, coefficients);
        }

        public static void ApplyLP35Fir(ref double[] wave, double[] coefficients)
        {
            FftFirFilter.CalculateLp35(ref wave, coefficients);
        }

        public static void ApplyLP35Fir(ref double[] wave, string coefficientsFilename)
        {
            if (!File.Exists(coefficientsFilename))
            {
                coefficientsFilename = Path.Combine(GetApplicationDirectory(), Path.GetFileName(coefficientsFilename));
            }
            
            var coefficients = File.ReadAllLines(coefficientsFilename).Select(Convert.ToDouble).ToArray();
            ApplyLP35Fir(ref wave, coefficients);
        }

        public static void ApplyMSINFir(ref double[] wave, double[] coefficients)
        {
            FftFirFilter.CalculateMsin(ref wave, coefficients);
        }

        public static void ApplyMSINFir(ref double[] wave, string coefficientsFilename)
        {
            if (!File.Exists(coefficientsFilename))
            {
                coefficientsFilename = Path.Combine(GetApplicationDirectory(), Path.GetFileName(coefficientsFilename));
            }
            
            var coefficients = File.ReadAllLines(coefficientsFilename).Select(Convert.ToDouble).ToArray();
            ApplyMSINFir(ref wave, coefficients);
        }

        public static void ApplyGenericFir(ref double[] wave, string coefficientsFilename)
        {
            if (!File.Exists(coefficientsFilename))
            {
                coefficientsFilename = Path.Combine(GetApplicationDirectory(), Path.GetFileName(coefficientsFilename));
            }
            
            var coefficients = File.ReadAllLines(coefficientsFilename).Select(Convert.ToDouble).ToArray();
            // The filter is sized from the number of coefficients read from the file.
            var fftFIRfilter = new FftFirFilter(coefficients.Length);
            fftFIRfilter.GenericFft(ref wave, coefficients);
        }

        /// <summary>
        /// Gets the application directory. Needed to find the coeff files for PESQ
        /// </summary>
        /// <returns>directory where the dll is</returns>
        public static string GetApplicationDirectory()
        {
            // CodeBase is a file URI of this assembly, not of the host executable;
            // UnescapeDataString turns escapes such as %20 back into spaces.
            UriBuilder uri = new UriBuilder(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().CodeBase));
            return Uri.UnescapeDataString(uri.Path);
        }
    }
}
