/*
 * Checks three shared helpers: file merging, the text log writer, and component info saved to a
 * folder. Each test works in its own GUID-named temp folder and deletes it at the end.
 */
using System;
using System.IO;
using System.Linq;
using Miroria.Components.Shared;
using Xunit;

namespace Welsaro.Tests.Shared
{
    public class SharedTests
    {
        private static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        }

        [Fact]
        public void MergeFilesConcatenatesInOrderAndRejectsAMissingInput()
        {
            var folder = NewFolder();
            File.WriteAllText(Path.Combine(folder, "a"), "first ");
            File.WriteAllText(Path.Combine(folder, "b"), "second");
            var output = Path.Combine(folder, "out");

            // Inputs are joined in array order with nothing between them, so the trailing space in
            // the first file gives "first second".
            FileEx.MergeFiles(new[] { Path.Combine(folder, "a"), Path.Combine(folder, "b") }, output);
            Assert.Equal("first second", File.ReadAllText(output));

            // A nonexistent input makes MergeFiles throw FileNotFoundException.
            Assert.Throws<FileNotFoundException>(() => FileEx.MergeFiles(new[] { Path.Combine(folder, "missing") }, output));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void TextLogFileWriterWritesTimestampedLinesUntilClosed()
        {
            var folder = NewFolder();
            var path = Path.Combine(folder, "log.txt");
            var writer = new TextLogFileWriter(path);
            writer.Open();
            // WriteDelimitedLine joins its values with the delimiter. WriteUTCDelimitedLine puts a
            // parseable UTC timestamp first, giving "<time>;b".
            writer.WriteDelimitedLine(",", 1, "a");
            writer.WriteUTCDelimitedLine(";", "b");
            writer.Close();
            // Writes after Close are dropped without error, so the file keeps only two lines.
            writer.WriteLine("dropped");

            var lines = File.ReadAllLines(path);
            Assert.Equal(2, lines.Length);
            Assert.Equal("1,a", lines[0]);
            Assert.EndsWith(";b", lines[1]);
            Assert.True(DateTime.TryParse(lines[1].Split(';')[0], out _));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void SavedReferenceFilesAndPairHistoryAreReadBackNextRun()
        {
            var folder = NewFolder();
            // A second instance built on the same folder must read back what the first one saved.
            var info = new SharedCompnentInfo(folder);
            info.BluetoothPairHistory.Add(new BluetoothPairHistory { SerialNumber = "N1", ChannelIndex = 2, LinkKeyRaw = "0A0B" });
            // The reference file comes back with its name minus the extension and its sample rate,
            // and the pair history added above is read back too.
            info.SaveUserReferenceFile(Path.Combine(folder, "swb_ref.wav"), 48000);

            var nextRun = new SharedCompnentInfo(folder);
            var reference = Assert.Single(nextRun.ReferenceFiles);
            Assert.Equal("swb_ref", reference.Name);
            Assert.Equal(48000, reference.SampleRate);
            Assert.Equal("0A0B", Assert.Single(nextRun.BluetoothPairHistory).LinkKeyRaw);
            Directory.Delete(folder, true);
        }
    }
}
