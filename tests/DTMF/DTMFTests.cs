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
            // The scan has to find the whole sequence as one result that starts at "0".
            string wav = DTMFGenerator.CreateAESourceFile("1590*#AD", TempDirectory(), 3);

            var results = DTMFScanner.ScanFile(wav, 3);

            Assert.Single(results);
            Assert.Equal("1590*#AD", results[0].Sequence);
            Assert.Equal("0", results[0].SequenceStartTime);
        }

        [Fact]
        public void ScanFileFindsNothingInASilentFile()
        {
            string wav = Path.Combine(TempDirectory(), "silence.wav");
            var writer = new Welsaro.Components.WaveData.WaveFileWriter();
            writer.Create(wav, Welsaro.Components.WaveData.WaveSampleRate.Rate8K, 16);
            // 8000 zero samples are one second of silence at 8 kHz.
            writer.WriteSamples(new short[8000]);
            writer.Close();

            Assert.Empty(DTMFScanner.ScanFile(wav, 0));
        }
    }
}
