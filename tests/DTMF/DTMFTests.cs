/*
 * Checks DTMFScanner.ScanFile against WAV files written into fresh temporary folders. Tones made
 * by DTMFGenerator at 8 kHz and by the WaveData generator at 16 kHz must each be read back as a
 * single sequence, and a second of silence must give no result at all.
 */
using System.IO;
using Welsaro.Components.DTMFDetector.Model;
using Xunit;

namespace Welsaro.Tests.DTMF
{
    public class DTMFTests
    {
        static string TempDirectory()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }

        [Fact]
        public void ScanFileFindsTheTonesOfTheCreatedSourceFile()
        {
            string wav = DTMFGenerator.CreateAESourceFile("1590*#AD", TempDirectory(), 3);

            var results = DTMFScanner.ScanFile(wav, 3);

            // All the generated tones fall into one sequence that starts at 0 ms.
            Assert.Single(results);
            Assert.Equal("1590*#AD", results[0].Sequence);
            Assert.Equal("0", results[0].SequenceStartTime);

            // A recording at 16 kHz is scanned at its own rate.
            string wideband = Path.Combine(TempDirectory(), "tones16k.wav");
            var tones = new Welsaro.Components.WaveData.DTMFGenerator();
            tones.StartNewString("47", Welsaro.Components.WaveData.WaveSampleRate.Rate16K);
            var writer = new Welsaro.Components.WaveData.WaveFileWriter();
            writer.Create(wideband, Welsaro.Components.WaveData.WaveSampleRate.Rate16K, 16);
            // 320 samples are 20 ms at 16 kHz; blocks are written until ReadSamples returns false.
            for (var block = new short[320]; tones.ReadSamples(block); ) writer.WriteSamples(block);
            writer.Close();
            Assert.Equal("47", Assert.Single(DTMFScanner.ScanFile(wideband, 4)).Sequence);
        }

        [Fact]
        public void ScanFileFindsNothingInASilentFile()
        {
            string wav = Path.Combine(TempDirectory(), "silence.wav");
            var writer = new Welsaro.Components.WaveData.WaveFileWriter();
            writer.Create(wav, Welsaro.Components.WaveData.WaveSampleRate.Rate8K, 16);
            // 8000 zero samples are 1 s of silence at 8 kHz.
            writer.WriteSamples(new short[8000]);
            writer.Close();

            Assert.Empty(DTMFScanner.ScanFile(wav, 0));
        }
    }
}
