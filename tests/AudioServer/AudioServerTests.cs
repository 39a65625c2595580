/*
 * Runs an HttpAudioServer over a temporary folder of call recordings and drives it through
 * AudioServerMgr, AudioServerUser and AudioServerDirectory. The constructor lays out two call
 * folders, writes a 16-bit PCM file and a mu-law file, and starts the server. Dispose stops the
 * server and deletes the folder, so each test gets its own server and files. The tests cover
 * credential checks, folder and file listings, conversion of downloads to 16-bit, and saving an HD
 * server to CustomAudioServers.xml.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Stubs;
using Welsaro.Components.AudioServer;
using Xunit;

namespace Welsaro.Tests.AudioServer
{
    public class AudioServerTests : IDisposable
    {
        /// <summary>
        /// A GUID in the folder name keeps repeated or parallel runs from sharing files.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "audioserver-" + Guid.NewGuid().ToString("N"));
        private readonly HttpAudioServer server;

        public AudioServerTests()
        {
            var folder = Path.Combine(root, "5551-123-0412");
            Directory.CreateDirectory(folder);
            // This second folder has a plus sign in its ANI part, which the listing test expects
            // to come through intact.
            Directory.CreateDirectory(Path.Combine(root, "7777-+4420-0413"));
            // 10 s at 8 kHz: linear PCM samples 0, 1, 2 ... and mu-law bytes 0x00 (G.711: -32124)
            WriteWav(Path.Combine(folder, "5551-123-041224-093000.wav"), 1, Enumerable.Range(0, 80000).SelectMany(i => BitConverter.GetBytes((short)i)).ToArray());
            // Format 7 is mu-law: 80000 zero bytes are 10 s at one byte per sample.
            WriteWav(Path.Combine(folder, "5551-123-041224-094500.wav"), 7, new byte[80000]);
            server = new HttpAudioServer(root, "user", "secret");
            server.Start();
        }

        public void Dispose()
        {
            server.Stop();
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Writes a minimal 8 kHz mono RIFF WAV. PCM gets a 16-byte fmt chunk and 2-byte samples,
        /// giving a 44-byte header. Any other format gets an 18-byte fmt chunk with a zero
        /// extension size, plus a fact chunk holding the sample count, giving a 58-byte header.
        /// </summary>
        private static void WriteWav(string path, short format, byte[] data)
        {
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                bool pcm = format == 1;
                writer.Write(Encoding.ASCII.GetBytes("RIFF"));
                // The RIFF size counts everything after its own field: 36 header bytes for PCM or
                // 50 for the other layout, plus the data.
                writer.Write(data.Length + (pcm ? 36 : 50));
                writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                writer.Write(pcm ? 16 : 18);
                writer.Write(format);
                writer.Write((short)1);
                writer.Write(8000);
                // The byte rate is 8000 samples times 2 bytes for PCM and times 1 byte otherwise;
                // the block align that follows matches it.
                writer.Write(pcm ? 16000 : 8000);
                writer.Write((short)(pcm ? 2 : 1));
                writer.Write((short)(pcm ? 16 : 8));
                if (!pcm)
                {
                    writer.Write((short)0);
                    writer.Write(Encoding.ASCII.GetBytes("fact"));
                    writer.Write(4);
                    // Data length equals the sample count here only because each non-PCM sample is
                    // one byte.
                    writer.Write(data.Length);
                }
                writer.Write(Encoding.ASCII.GetBytes("data"));
                writer.Write(data.Length);
                writer.Write(data);
            }
        }

        private AudioServerUser User(string password)
        {
            // Each call makes a new manager and user against server.Host, so every credential
            // check goes to the server again.
            return new AudioServerMgr(server.Host, Protocol.HTTP).AddUser("user", password, Protocol.HTTP);
        }

        private AudioServerDirectory Folder(AudioServerUser user, string dnis)
        {
            return user.DownloadDirectoryList().Single(d => d.DNIS == dnis);
        }

        [Fact]
        public void AddUserValidatesTheCredentialsWithTheServer()
        {
            Assert.True(User("secret").SettingsValid);
            Assert.False(User("wrong").SettingsValid);
            Assert.False(User("").SettingsValid);
        }

        [Fact]
        public void DirectoryListGivesTheCallFolders()
        {
            var folders = User("secret").DownloadDirectoryList().OrderBy(d => d.DNIS).ToList();

            Assert.Equal(new[] { "5551-123-0412", "7777-+4420-0413" }, folders.Select(d => d.ToString()));
            Assert.Equal(new[] { "7777", "+4420", "04", "13" }, new[] { folders[1].DNIS, folders[1].ANI, folders[1].Month, folders[1].Day });
        }

        [Fact]
        public void FolderListsItsRecordings()
        {
            var files = Folder(User("secret"), "5551").DownloadFileList();

            Assert.Equal(new[] { "5551-123-041224-093000.wav", "5551-123-041224-094500.wav" }, files.Select(f => f.Filename).OrderBy(n => n));
        }

        [Fact]
        public void DownloadFileSyncWritesA16BitCopyOfPcmAndMuLawRecordings()
        {
            var user = User("secret");
            var folder = Folder(user, "5551");
            // Downloads go to a folder inside root, so Dispose removes them with everything else.
            user.SetDownloadDirectory(Path.Combine(root, "local"));

            var pcm = File.ReadAllBytes(user.DownloadFileSync(new AudioServerFileSpec(folder, "041224", "093000")));
            var mulaw = File.ReadAllBytes(user.DownloadFileSync(new AudioServerFileSpec(folder, "041224", "094500")));

            // Offset 34 in a WAV header holds the bits per sample, so both copies are 16-bit. The
            // mu-law copy is a 44-byte PCM header plus 80000 samples at 2 bytes each.
            Assert.Equal(new[] { 16, 16, 44 + 160000 }, new[] { (int)BitConverter.ToInt16(pcm, 34), (int)BitConverter.ToInt16(mulaw, 34), mulaw.Length });
            // PCM samples pass through unchanged: offsets 44, 46 and 44 + 2 × 79999 hold 0, 1 and
            // 79999 wrapped to a short, just as they were written.
            Assert.Equal(new short[] { 0, 1, unchecked((short)79999) }, new[] { 44, 46, 44 + 2 * 79999 }.Select(o => BitConverter.ToInt16(pcm, o)));
            Assert.Equal(-32124, BitConverter.ToInt16(mulaw, 44));
            // A recording shorter than ten seconds is copied whole.
            WriteWav(Path.Combine(root, "5551-123-0412", "5551-123-041224-100000.wav"), 1, new byte[16000]);
            // 16000 bytes are 8000 samples, 1 s, so the copy is the 44-byte header plus the same
            // 16000 bytes.
            Assert.Equal(44 + 16000, File.ReadAllBytes(user.DownloadFileSync(new AudioServerFileSpec(folder, "041224", "100000"))).Length);
            // A time with no recording gives an empty string instead of a path.
            Assert.Equal("", user.DownloadFileSync(new AudioServerFileSpec(folder, "041224", "120000")));
        }

        [Fact]
        public void CommitChangesOfAnHDServerWritesCustomAudioServers()
        {
            var workingDirectory = Environment.CurrentDirectory;
            // CommitChanges finds CustomAudioServers.xml relative to the current directory, so
            // root is made current here and the old directory is restored in finally.
            Environment.CurrentDirectory = root;
            try
            {
                XNamespace ns = "http://tempuri.org/ServerSchema.xsd";
                // The file starts with one Server element whose Url and CDRAlias are empty, for
                // CommitChanges to fill.
                new XDocument(new XElement(ns + "Servers", new XElement(ns + "Server", new XElement(ns + "Url"), new XElement(ns + "CDRAlias")))).Save("CustomAudioServers.xml");

                new AudioServerInfo("user", "secret", "127.0.0.1:8080/rec") { HD = true }.CommitChanges();

                var saved = XDocument.Load("CustomAudioServers.xml");
                Assert.Equal("127.0.0.1:8080/rec", saved.Descendants(ns + "Url").Single().Value);
                // The alias is the URL's host and port, without its path.
                Assert.Equal("127.0.0.1:8080", saved.Descendants(ns + "CDRAlias").Single().Value);
            }
            finally
            {
                Environment.CurrentDirectory = workingDirectory;
            }
        }
    }
}
