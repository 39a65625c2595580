/*
 * Writes a metadata block and some lines to a temp file with TextLogFileWriter, then compares the
 * file line by line.
 */
using System.IO;
using Welsaro.Components.LogFileWriter;
using Xunit;

namespace Welsaro.Tests.LogFileWriter
{
    public class TextLogFileWriterTests
    {
        [Fact]
        public void WritesMetaDataThenDelimitedLines()
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var writer = new TextLogFileWriter(path);
            writer.Open();
            writer.WriteMetaData("# ", new[] { new LogFileMetaData("Device", "Nomad 1"), new LogFileMetaData("Version", "2") });
            writer.WriteDelimitedLine(",", "a", 1, null);
            writer.WriteLine("done");
            writer.Close();

            // Each metadata entry becomes the prefix followed by name="value", and the null field
            // becomes empty, which leaves the trailing comma.
            Assert.Equal(new[] { "# Device=\"Nomad 1\"", "# Version=\"2\"", "a,1,", "done" }, File.ReadAllLines(path));
            File.Delete(path);
        }
    }
}
