/*
 * Checks the WaveData library's WAV reading and writing and its DTMF tone generator. Files are
 * written with WaveFileWriter, or byte by byte with BinaryWriter, to random temporary paths. They
 * are read back through WaveFileReader, WaveData and WaveHeader, comparing samples across 8, 16
 * and 24-bit storage and 16-bit and 32-bit read widths. The DTMF test compares the streamed output
 * with tones taken straight from the library's embedded table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Welsaro.Components.WaveData;
using Welsaro.Components.WaveData.Classes;
using Xunit;

namespace Welsaro.Tests.WaveFiles
{
    public class WaveFileTests
    {
        static string TempFile()
        {
            // Returns a random name only; the file is not created here and is not deleted after
            // the test.
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".wav");
        }

        [Fact]
        public void SixteenBitFileReadsBackTheWrittenSamples()
        {
            string path = TempFile();
            // Both extremes are included, so the round trip covers the full 16-bit range.
            short[] written = { 0, 1000, -1000, short.MaxValue, short.MinValue, 7 };
            var writer = new WaveFileWriter();
            Assert.True(writer.Create(path, WaveSampleRate.Rate16K, 16));
            writer.WriteSamples(written);
            writer.Close();

            var reader = new WaveFileReader();
            WaveSampleRate rate;
            Assert.True(reader.Open(path, out rate));
            Assert.Equal(WaveSampleRate.Rate16K, rate);
            Assert.Equal(WaveSampleRate.Rate16K, reader.Format.SampleRate);
            var read = new short[written.Length];
            Assert.True(reader.ReadSamples(read));
            Assert.Equal(written, read);
            // Once every sample has been read, a further read returns false.
            Assert.False(reader.ReadSamples(read));

            // Opening the same path again rewinds; int reads go through the native converter.
            reader.Open(path, out rate);
            var wide = new int[written.Length];
            Assert.True(reader.ReadSamples(wide));
            // Each 16-bit sample widens by a 16-bit left shift: 1000 becomes 65536000 and
            // short.MinValue becomes int.MinValue.
            Assert.Equal(written.Select(s => s * 65536), wide);
            reader.Close();
        }

        [Fact]
        public void EightAndTwentyFourBitFilesReadThroughTheNativeConverters()
        {
            string path24 = TempFile();
            // Every value has a zero low byte, so it fits the 24 bits a sample keeps and reads
            // back unchanged.
            int[] written = { 0x7FFFFF00, -256, 0x12345600, int.MinValue };
            var writer = new WaveFileWriter();
            writer.Create(path24, WaveSampleRate.Rate8K, 24);
            writer.WriteSamples(written);
            writer.Close();
            // The length is 44 header bytes plus 4 samples of 3 bytes each.
            Assert.Equal(44 + 12, new FileInfo(path24).Length);

            var reader = new WaveFileReader();
            WaveSampleRate rate;
            Assert.True(reader.Open(path24, out rate));
            var wide = new int[4];
            Assert.True(reader.ReadSamples(wide));
            Assert.Equal(written, wide);
            reader.Open(path24, out rate);
            var samples = new short[4];
            Assert.True(reader.ReadSamples(samples));
            // 16-bit reads keep the top two bytes: 0x7FFFFF00 gives 0x7FFF, -256 (0xFFFFFF00)
            // gives -1, and int.MinValue gives short.MinValue.
            Assert.Equal(new short[] { 0x7FFF, -1, 0x1234, short.MinValue }, samples);
            Assert.Equal(samples, new WaveData(path24).Data);

            // 8-bit data is unsigned: the writer only makes the header, the bytes are appended.
            string path8 = TempFile();
            // The same writer is reused after Close for a new file.
            writer.Create(path8, WaveSampleRate.Rate8K, 8);
            writer.Close();
            using (var stream = new FileStream(path8, FileMode.Append))
            {
                stream.Write(new byte[] { 0, 128, 255 }, 0, 3);
            }
            Assert.True(reader.Open(path8, out rate));
            samples = new short[3];
            Assert.True(reader.ReadSamples(samples));
            // Each byte is offset by 128 and scaled by 256: 0 gives -32768, 128 gives 0, and 255
            // gives 127 × 256 = 32512.
            Assert.Equal(new short[] { short.MinValue, 0, 32512 }, samples);
            Assert.Equal(samples, new WaveData(path8).Data);
            reader.Open(path8, out rate);
            wide = new int[3];
            Assert.True(reader.ReadSamples(wide));
            // Int reads scale the same offset by 2^24, so 0 gives int.MinValue and 255 gives 127
            // << 24.
            Assert.Equal(new[] { int.MinValue, 0, 127 << 24 }, wide);
            reader.Close();
        }

        [Fact]
        public void WaveDataAndWaveHeaderStepOverAChunkBeforeTheData()
        {
            string path = TempFile();
            short[] samples = { 100, -200, 300, -400 };
            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write(Encoding.ASCII.GetBytes("RIFF"));
                // The RIFF size counts WAVE (4), the fmt chunk (8 + 16), the LIST chunk (8 + 6),
                // the data header (8) and the samples (8), for 58.
                w.Write(4 + 24 + 14 + 8 + 8);
                w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                w.Write(16);
                w.Write((short)1);
                w.Write((short)1);
                w.Write(8000);
                w.Write(16000);
                w.Write((short)2);
                w.Write((short)16);
                // A chunk whose size is not a multiple of four.
                w.Write(Encoding.ASCII.GetBytes("LIST"));
                w.Write(6);
                // The LIST body is the six bytes INFOab, and the data chunk's id follows with no
                // padding, so readers must step by the stated size.
                w.Write(Encoding.ASCII.GetBytes("INFOabdata"));
                w.Write(8);
                foreach (short s in samples)
                {
                    w.Write(s);
                }
            }

            Assert.Equal(samples, new WaveData(path).Data);
            var header = new WaveHeader(path);
            Assert.True(header.IsValid);
            Assert.Equal(8000, header.SampleRate);
            Assert.Equal(CompressionCode.PCM, header.Compression);
            // The length is data bytes over byte rate: 8 / 16000 = 0.0005 s.
            Assert.Equal(8.0 / 16000, header.LengthSeconds);
        }

        [Fact]
        public void WaveHeaderRejectsAFileThatIsNotAWave()
        {
            string path = TempFile();
            // The file begins with RIFF but holds no wave structure after it.
            File.WriteAllText(path, "RIFF but not a wave file");

            var header = new WaveHeader(path);

            Assert.False(header.IsValid);
            // The error text must name the file that failed.
            Assert.Contains(path, header.Error);
        }

        [Fact]
        public void DTMFGeneratorStreamsEachToneFollowedByAnEqualSilence()
        {
            // The generator extracts its table file into the current directory.
            string previous = Environment.CurrentDirectory;
            // The current directory is process-wide, so it is restored in finally; a fresh folder
            // keeps the extracted table apart from other runs.
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            try
            {
                var generator = new DTMFGenerator();
                Assert.True(generator.StartNewString("123", WaveSampleRate.Rate8K));
                var streamed = new List<short>();
                var block = new short[160];
                // Reads 160-sample blocks until a read returns false; the block from that last
                // read is not kept.
                while (generator.ReadSamples(block))
                {
                    streamed.AddRange(block);
                }

                // The embedded table holds 16 tones of 768 samples.
                var bytes = new MemoryStream();
                typeof(DTMFGenerator).Assembly.GetManifestResourceStream("Welsaro.Components.WaveData.Resources.dtmf8.bin").CopyTo(bytes);
                var table = new short[bytes.Length / 2];
                // BlockCopy copies the bytes as they are, so the table is read in the machine's
                // byte order.
                Buffer.BlockCopy(bytes.ToArray(), 0, table, 0, (int)bytes.Length);
                var expected = new List<short>();
                // Digits 1, 2 and 3 map to table slots 1, 2 and 3, each followed by 768 zero
                // samples.
                foreach (int slot in new[] { 1, 2, 3 })
                {
                    expected.AddRange(table.Skip(slot * 768).Take(768));
                    expected.AddRange(new short[768]);
                }
                // Six stretches of 768 make 4608 samples, not a multiple of 160, so zeros pad the
                // expectation to the streamed length.
                expected.AddRange(new short[streamed.Count - expected.Count]);
                Assert.Equal(expected, streamed);
            }
            finally
            {
                Environment.CurrentDirectory = previous;
            }
        }
    }
}
