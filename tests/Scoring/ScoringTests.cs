/*
 * Checks the scoring code on synthetic 8 kHz mono audio. Reference builds bursty noise, Degraded
 * derives a quieter, later, noisier copy, and Write and Read pass samples through 16-bit WAV files
 * in the temp folder. The P.862 and P.863 paths are scored through MOSScoreProvider, and their
 * reported gain and delay are compared with the -6 dB and 40 ms built into the copy. Further tests
 * cover silent and uncorrelated input, the separate MOS analyzer, file transforms and a refused
 * licence activation.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using NAudio.Wave;
using Welsaro.Components.Messages;
using Welsaro.Components.Scoring;
using Welsaro.Components.Scoring.P862;
using Xunit;
using MOS = Welsaro.Components.MOS;

namespace Welsaro.Tests.Scoring
{
    public class ScoringTests
    {
        const int Rate = 8000;

        /// <summary>3 s of noise bursts, 300 ms on and 200 ms off.</summary>
        static float[] Reference()
        {
            var random = new Random(1);
            // At 8000 Hz a 4000-sample period is 500 ms, and its first 2400 samples, 300 ms, carry
            // noise in [-0.25, 0.25). The fixed seed makes every run identical.
            return Enumerable.Range(0, 3 * Rate)
                .Select(i => i % 4000 < 2400 ? (float)(random.NextDouble() - 0.5) / 2 : 0f).ToArray();
        }

        /// <summary>The reference 6 dB down, 40 ms late, with noise 40 dB below it.</summary>
        static float[] Degraded(float[] reference)
        {
            var random = new Random(2);
            // 320 samples is 40 ms at 8 kHz, and halving is 20·log10(0.5) ≈ -6 dB. The added noise
            // spans ±0.0025, a hundredth of the reference's ±0.25, which is 40 dB.
            return reference.Select((s, i) => (i >= 320 ? reference[i - 320] / 2 : 0f)
                + (float)(random.NextDouble() - 0.5) / 200).ToArray();
        }

        static string TempFile()
        {
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".wav");
        }

        static string Write(float[] samples)
        {
            var path = TempFile();
            using (var writer = new WaveFileWriter(path, new WaveFormat(Rate, 16, 1)))
            {
                // Samples are stored as 16-bit PCM, so values read back differ slightly, hence the
                // 3-decimal tolerances below.
                writer.WriteSamples(samples, 0, samples.Length);
            }
            return path;
        }

        static float[] Read(string path)
        {
            using (var reader = new WaveFileReader(path))
            {
                return reader.ReadAllSampleFrames();
            }
        }

        static ScoreConfig Config(string reference, string degraded, ScoreModel model)
        {
            // Only the two paths and the model vary between tests; narrowband downlink scoring and
            // the other settings stay fixed.
            return new ScoreConfig(reference, degraded, true, true, true, 1.5f, 7, 0, DateTime.UtcNow,
                ScoringSampleRate.Narrowband, AudioTransferDirection.Downlink, model, null, false);
        }

        [Fact]
        public void P862ScoreOfADegradedCopyKeepsItsScoreGainAndDelay()
        {
            var reference = Reference();
            var result = MOSScoreProvider.GetScore(Config(Write(reference), Write(Degraded(reference)), ScoreModel.P862));

            var detail = (P862DetailResultMessage)result.DetailResult;
            Assert.Equal(AudioClassification.Normal, result.SummaryResult.Classification);
            Assert.InRange(result.SummaryResult.Score, 4f, 4.6f);
            // Normal audio needs no correction, so the corrected P.862 score equals the raw one.
            Assert.Equal(detail.PESQ_P862_X, detail.PESQ_P862_X_Corrected);
            // Gain and delay must match the halving, -6 dB, and the 320-sample shift, 40 ms,
            // within the given ranges.
            Assert.InRange(detail.InsertionGain, -6.5f, -5.5f);
            Assert.InRange(detail.MaxDelay, 0.039f, 0.041f);
        }

        [Fact]
        public void P862CorrectionsZeroSilentAndUnrelatedFiles()
        {
            var referencePath = Write(Reference());
            var random = new Random(3);
            var noise = Enumerable.Range(0, 3 * Rate).Select(i => (float)(random.NextDouble() - 0.5) / 2).ToArray();

            // An all-zero degraded file is classified Silent, and independent noise of the same
            // length is classified Uncorrelated.
            var silent = P862Analyzer.AnalyzeFile(Config(referencePath, Write(new float[3 * Rate]), ScoreModel.P862));
            var unrelated = P862Analyzer.AnalyzeFile(Config(referencePath, Write(noise), ScoreModel.P862));

            Assert.Equal(P862MOSClassification.Silent, silent.MosClassification);
            Assert.Equal(P862MOSClassification.Uncorrelated, unrelated.MosClassification);
            // For uncorrelated audio the raw score stays positive, but the corrected score is set
            // to 0.
            Assert.Equal(0f, unrelated.PESQ_P862_X_Corrected);
            Assert.True(unrelated.PESQ_P862_X > 0);
        }

        [Fact]
        public void P863ScoreOfADegradedCopyKeepsItsScoreAttenuationAndDelay()
        {
            var reference = Reference();
            var result = MOSScoreProvider.GetScore(Config(Write(reference), Write(Degraded(reference)), ScoreModel.P863));

            var detail = (P863DetailResultMessage)result.DetailResult;
            Assert.Equal(AudioClassification.Normal, detail.Classification);
            Assert.InRange(detail.Score, 4f, 4.5f);
            // For P.863 the summary score is the MOS-LQO value, and its delay is reported in
            // milliseconds.
            Assert.Equal(detail.MOSLQO, result.SummaryResult.Score);
            Assert.InRange(detail.AttenuationdB, -6.5f, -5.5f);
            Assert.InRange(detail.MaxDelayMS, 39f, 41f);
            Assert.Equal(0u, detail.Mode);
        }

        [Fact]
        public void MosAnalyzerScoresADegradedCopyThroughItsCorrector()
        {
            var reference = Reference();
            MOS.Result result;
            using (var done = new ManualResetEvent(false))
            {
                // The event is already set when AnalyzeFile returns, so WaitOne(0) succeeds and
                // the result is ready to check.
                MOS.Analyzer.AnalyzeFile(Write(reference), Write(Degraded(reference)), MOS.SampleRate.Narrow,
                    true, true, true, out result, 3, done);
                Assert.True(done.WaitOne(0));
            }

            Assert.Equal(MOS.MosClass.Default, result.MosClass);
            Assert.InRange(result.PESQ_P862_X_Corrected, 4f, 4.6f);
            Assert.Equal(result.PESQ_P862_X, result.PESQ_P862_X_Corrected);
        }

        [Fact]
        public void TransformGainTrimAndFirFiltersWorkOnFiles()
        {
            var samples = Reference().Take(1000).ToArray();
            var input = Write(samples);
            var coefficients = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // One tap per line, h[0] = 0 and h[1] = 0.5, gives y[n] = 0.5·x[n-1].
            File.WriteAllLines(coefficients, new[] { "0", "0.5" });

            var trimmed = TempFile();
            // Dropping the first 300 of 1000 samples leaves 700, beginning with the former sample
            // 300.
            Transform.TrimSamples(input, trimmed, 300);
            Assert.Equal(700, Read(trimmed).Length);
            Assert.Equal(samples[300], Read(trimmed)[0], 3);

            // 6.0206 dB is 20·log10(2), so each sample doubles.
            using (var reader = new WaveFileReader(input))
            using (var louder = Transform.AdjustGain(reader, 6.0206))
            {
                Assert.Equal(samples[10] * 2, louder.ReadAllSampleFrames()[10], 3);
            }

            // Both FIR paths delay by one sample and halve: the direct one on a file, the FFT one in place.
            var filtered = TempFile();
            Transform.ApplyFirFilter(input, filtered, coefficients);
            var wave = Read(input).Select(s => (double)s).ToArray();
            Transform.ApplyGenericFir(ref wave, coefficients);
            // Sample 100 of either output is half of input sample 99.
            Assert.Equal(samples[99] / 2, Read(filtered)[100], 3);
            Assert.Equal(samples[99] / 2, wave[100], 3);
        }

        [Fact]
        public void PolqaActivationIsRefused()
        {
            // Activation must return false for these credentials.
            Assert.False(new PolqaLicenseManager().Activate("user", "password", "pool", "127.0.0.1", "node", 0,
                "SN-1", 1, "POLQA"));
        }
    }
}
