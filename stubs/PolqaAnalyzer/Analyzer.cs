// Stands in for the vendor's PolqaAnalyzer assembly, the ITU-T P.863 (POLQA) engine that 021's
// MOSScoreProvider calls. Not POLQA: Analyze reads the two WAV files (first channel; a degraded file
// at another rate is resampled linearly to the reference's rate) and fills the result plainly from
// them: levels in dB of full scale over 10 ms frames (a frame is active within 25 dB of the loudest
// one), active speech ratios, pitch from the autocorrelation, the delay in ms from a 1 ms envelope
// cross-correlation refined on the samples, and MOS-LQO 1 + (max - 1) r^2 from the correlation r of
// the aligned signals (max 4.5 narrowband, 4.75 otherwise). R-level, key and high-accuracy mode
// change nothing here.
using System;
using System.Collections.Generic;
using System.Globalization;
using NAudio.Wave;

namespace PolqaAnalyzer
{
    public enum R_LEVEL
    {
        L1,
        L2,
        L3
    }

    public class PolqaResult
    {
        public float mfMOSLQO;
        public float mfAttenuation;
        public float mfAvgDelay;
        public float mfMinDelay;
        public float mfMaxDelay;
        public float mfActiveSpeechRatioRef;
        public float mfActiveSpeechRatioDeg;
        public float mfLevelReference;
        public float mfLevelDegraded;
        public float mfP56ActiveSpeechLevelRefdB;
        public float mfP56ActiveSpeechLevelDegdB;
        public float mfP56PauseLevelRefdB;
        public float mfP56PauseLevelDegdB;
        public float mfPitchReference;
        public float mfPitchDegraded;
        public float mfSnrReference;
        public float mfSnrDegraded;
        public float mfEstimatedSampleRate;
        public float mfEModelRValue;
        public float mfP863Version;
        public float mfVersion;
        public int miResamplingApplied;
        public uint mulMode;
        public uint mulSampleRate;
    }

    public class Analyzer
    {
        private const double FloorDb = -100.0;

        public PolqaResult Analyze(object lockObj, string key, string reference, string degraded, R_LEVEL rLevel,
            int sampleRateMode, bool levelAlignmentOff)
        {
            return Analyze(lockObj, key, reference, degraded, rLevel, sampleRateMode, levelAlignmentOff, false, 0, "V2.4");
        }

        /// <summary>
        /// levelAlignmentOff is ignored in this stub. The signals are never scaled to each other's
        /// level, and the correlation that gives the MOS does not depend on level. Under P.863,
        /// level alignment is part of the model, so turning it off can change the score.
        /// </summary>
        public PolqaResult Analyze(object lockObj, string key, string reference, string degraded, R_LEVEL rLevel,
            int sampleRateMode, bool levelAlignmentOff, bool sampleRateConversionOff, int highAccuracyMode, string version)
        {
            lock (lockObj)
            {
                int rate, degRate;
                var refSamples = Read(reference, out rate);
                var degSamples = Read(degraded, out degRate);
                var result = new PolqaResult
                {
                    mulMode = (uint)sampleRateMode,
                    mulSampleRate = (uint)rate,
                    mfEstimatedSampleRate = degRate
                };
                if (degRate != rate)
                {
                    if (sampleRateConversionOff)
                    {
                        throw new InvalidOperationException("Reference and degraded sample rates differ");
                    }
                    degSamples = Resample(degSamples, degRate, rate);
                    result.miResamplingApplied = 1;
                }

                Measure(refSamples, rate, out result.mfLevelReference, out result.mfP56ActiveSpeechLevelRefdB,
                    out result.mfP56PauseLevelRefdB, out result.mfActiveSpeechRatioRef);
                Measure(degSamples, rate, out result.mfLevelDegraded, out result.mfP56ActiveSpeechLevelDegdB,
                    out result.mfP56PauseLevelDegdB, out result.mfActiveSpeechRatioDeg);
                result.mfSnrReference = result.mfP56ActiveSpeechLevelRefdB - result.mfP56PauseLevelRefdB;
                result.mfSnrDegraded = result.mfP56ActiveSpeechLevelDegdB - result.mfP56PauseLevelDegdB;
                result.mfAttenuation = result.mfP56ActiveSpeechLevelDegdB - result.mfP56ActiveSpeechLevelRefdB;
                result.mfPitchReference = Pitch(refSamples, rate);
                result.mfPitchDegraded = Pitch(degSamples, rate);

                double r;
                var delay = FindDelay(refSamples, degSamples, rate, out r) * 1000f / rate;
                // The stub finds one delay for the whole file, so the average, minimum and maximum
                // delay are always equal here. P.863 follows the delay section by section and can
                // report a spread between minimum and maximum.
                result.mfAvgDelay = result.mfMinDelay = result.mfMaxDelay = delay;
                var maxMos = sampleRateMode == 0 ? 4.5 : 4.75;
                result.mfMOSLQO = (float)(1 + (maxMos - 1) * (r > 0 ? r * r : 0));
                result.mfEModelRValue = (float)RFromMos(result.mfMOSLQO);

                float number;
                if (version != null && float.TryParse(version.TrimStart('V', 'v'), NumberStyles.Float,
                        CultureInfo.InvariantCulture, out number))
                {
                    result.mfVersion = number;
                    result.mfP863Version = (float)Math.Floor(number);
                }
                return result;
            }
        }

        private static float[] Read(string path, out int rate)
        {
            using (var reader = new WaveFileReader(path))
            {
                rate = reader.WaveFormat.SampleRate;
                var samples = new List<float>();
                float[] frame;
                while ((frame = reader.ReadNextSampleFrame()) != null)
                {
                    samples.Add(frame[0]);
                }
                return samples.ToArray();
            }
        }

        private static float[] Resample(float[] x, int from, int to)
        {
            var y = new float[(long)x.Length * to / from];
            for (var i = 0; i < y.Length; i++)
            {
                var position = (double)i * from / to;
                var k = (int)position;
                var next = k + 1 < x.Length ? x[k + 1] : x[k];
                y[i] = (float)(x[k] + (next - x[k]) * (position - k));
            }
            return y;
        }

        private static float Db(double energy)
        {
            return (float)(energy > 0 ? 10 * Math.Log10(energy) : FloorDb);
        }

        private static void Measure(float[] x, int rate, out float level, out float activeLevel, out float pauseLevel,
            out float activeRatio)
        {
            int frame = rate / 100, frames = x.Length / frame, active = 0;
            double energy = 0, peak = 0, on = 0, off = 0;
            var e = new double[frames];
            for (var i = 0; i < x.Length; i++)
            {
                energy += (double)x[i] * x[i];
                if (i / frame < frames)
                {
                    e[i / frame] += (double)x[i] * x[i] / frame;
                }
            }
            foreach (var value in e)
            {
                peak = Math.Max(peak, value);
            }
            foreach (var value in e)
            {
                if (peak > 0 && value > peak * Math.Pow(10, -2.5))
                {
                    on += value;
                    active++;
                }
                else
                {
                    off += value;
                }
            }
            level = Db(x.Length > 0 ? energy / x.Length : 0);
            activeLevel = Db(active > 0 ? on / active : 0);
            pauseLevel = Db(frames > active ? off / (frames - active) : 0);
            activeRatio = frames > 0 ? (float)active / frames : 0;
        }

        /// <summary>
        /// Normalised correlation of a[i] with b[i + lag] over their overlap.
        /// </summary>
        private static double Correlate(float[] a, float[] b, int lag)
        {
            double ab = 0, aa = 0, bb = 0;
            for (var i = Math.Max(0, -lag); i < a.Length && i + lag < b.Length; i++)
            {
                ab += (double)a[i] * b[i + lag];
                aa += (double)a[i] * a[i];
                bb += (double)b[i + lag] * b[i + lag];
            }
            return aa > 0 && bb > 0 ? ab / Math.Sqrt(aa * bb) : 0;
        }

        /// <summary>
        /// Delay in samples: best lag of the 1 ms energy envelopes (up to 2 s either way), then the
        /// best sample lag within one block of it; r gets the correlation there.
        /// </summary>
        private static int FindDelay(float[] reference, float[] degraded, int rate, out double r)
        {
            var block = Math.Max(1, rate / 1000);
            float[] er = Envelope(reference, block), ed = Envelope(degraded, block);
            int best = 0, max = Math.Min(2000, Math.Min(er.Length, ed.Length) / 2);
            r = -2;
            for (var lag = -max; lag <= max; lag++)
            {
                var c = Correlate(er, ed, lag);
                if (c > r)
                {
                    r = c;
                    best = lag;
                }
            }
            r = -2;
            var centre = best * block;
            for (var lag = centre - block; lag <= centre + block; lag++)
            {
                var c = Correlate(reference, degraded, lag);
                if (c > r)
                {
                    r = c;
                    best = lag;
                }
            }
            return best;
        }

        private static float[] Envelope(float[] x, int block)
        {
            var e = new float[x.Length / block];
            for (var i = 0; i < e.Length * block; i++)
            {
                e[i / block] += x[i] * x[i];
            }
            return e;
        }

        /// <summary>
        /// Frequency of the strongest autocorrelation lag between 60 Hz and 400 Hz; 0 for silence.
        /// </summary>
        private static float Pitch(float[] x, int rate)
        {
            int best = 0;
            double top = 0;
            for (var lag = rate / 400; lag <= rate / 60; lag++)
            {
                var c = Correlate(x, x, lag);
                if (c > top)
                {
                    top = c;
                    best = lag;
                }
            }
            return best > 0 ? (float)rate / best : 0;
        }

        /// <summary>
        /// R of the E-model (G.107) that gives this MOS, found by bisection.
        /// </summary>
        private static double RFromMos(double mos)
        {
            double lo = 0, hi = 100, mid = 50;
            for (var i = 0; i < 40; i++)
            {
                mid = (lo + hi) / 2;
                if (1 + 0.035 * mid + 7e-6 * mid * (mid - 60) * (100 - mid) < mos)
                {
                    lo = mid;
                }
                else
                {
                    hi = mid;
                }
            }
            return mid;
        }
    }
}
