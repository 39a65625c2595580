/*
 * Runs uplink scoring sessions end to end against a local HTTP audio server that serves WAV
 * recordings from a temporary folder. The constructor writes a reference recording and today's
 * call folder, starts the server and hooks assembly resolution; Dispose undoes all three. Each
 * test configures a Session through Config, lists server folders with GetServerDirectories and
 * picks the single folder for its enabled channel. Run then starts the session and blocks until
 * that channel reports its downloads complete. Results are read back from the saved session file,
 * the channel logs and the logging session repository.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Stubs;
using Welsaro.Components.AudioServer;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.TaskFramework.Tasks;
using Welsaro.Components.Tasks.AudioQuality.Model;
using Welsaro.Nomad.Data.LoggingSessions.Model;
using Welsaro.Nomad.UplinkScoring.Model;
using Xunit;

namespace Welsaro.Tests.UplinkScoring
{
    /// <summary>
    /// 034's jobs through its Session as the setup page hands it on: a session's uplink files
    /// downloaded from the audio server stand-in, scored with 021's PESQ (MOS.dll stand-in) and
    /// written to the channel logs and the session file, for a new session and for rescoring an
    /// existing one. The session ends with WPF's MessageBox, resolved to the tests' own (see
    /// NomadLoggingTests.Read).
    /// </summary>
    public class UplinkScoringTests : IDisposable
    {
        /// <summary>
        /// UTC midnight of the day the tests run; folder names, file names and session windows are
        /// all built from it, so the fixtures always sit relative to the run day.
        /// </summary>
        private static readonly DateTime Today = DateTime.UtcNow.Date;
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own root, recordings
        /// and server, bracketed by the constructor and Dispose.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "uplinkscoring" + Guid.NewGuid().ToString("N"));
        private readonly HttpAudioServer _server;
        private readonly string _reference;
        /// <summary>
        /// This is the same PresentationFramework redirect as NomadLoggingTests.Read. Here it is
        /// attached in the constructor and removed in Dispose, so it covers the whole session run.
        /// </summary>
        private readonly ResolveEventHandler _resolve = (s, e) =>
            new AssemblyName(e.Name).Name == "PresentationFramework" ? typeof(System.Windows.MessageBox).Assembly : null;

        public UplinkScoringTests()
        {
            AppDomain.CurrentDomain.AssemblyResolve += _resolve;
            // Seed 1 repeats the same noise on every run. Each 4000-sample half second holds 2400
            // samples of noise in [-0.25, 0.25) followed by 1600 of silence.
            var random = new Random(1);
            // The audio server's recordings are 10 s long (007 reads 10 s of samples).
            var speech = Enumerable.Range(0, 10 * 8000).Select(i => i % 4000 < 2400 ? (float)(random.NextDouble() - 0.5) / 2 : 0f).ToArray();
            // The reference is the full-amplitude signal.
            _reference = Wav(Path.Combine(_root, "reference.wav"), speech);
            // Today's call folder holds one recording at 00:30 and one of yesterday evening.
            var folder = Path.Combine(_root, "server", "5551-123-" + Today.ToString("MMdd"));
            // The in-window recording is the same signal at half amplitude. It is named with
            // today's date and 003000, which the first test expects back as a 00:30 timestamp.
            Wav(Path.Combine(folder, "5551-123-" + Today.ToString("MMddyy") + "-003000.wav"), speech.Select(s => s / 2).ToArray());
            Wav(Path.Combine(folder, "5551-123-" + Today.AddDays(-1).ToString("MMddyy") + "-230000.wav"), speech);
            // The server is given the same credentials that Config passes in AudioServerInfo.
            _server = new HttpAudioServer(Path.Combine(_root, "server"), "user", "secret");
            _server.Start();
        }

        public void Dispose()
        {
            // Stops the server, detaches the resolver and deletes the whole root, recordings and
            // outputs alike.
            _server.Stop();
            AppDomain.CurrentDomain.AssemblyResolve -= _resolve;
            Directory.Delete(_root, true);
        }

        /// <summary>
        /// A 16-bit 8 kHz PCM WAV with the plain 16-byte format chunk that 007's converter reads.
        /// </summary>
        private static string Wav(string path, float[] samples)
        {
            // Creates the folder first, since call folders are nested under server.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(Encoding.ASCII.GetBytes("RIFF"));
                // The RIFF size is the file length minus 8: 36 header bytes plus 2 bytes per
                // sample, so 80000 samples give 160036.
                writer.Write(36 + 2 * samples.Length);
                writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                writer.Write(16);
                // Format 1 is PCM, with one channel.
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(8000);
                // A byte rate of 16000 is 8000 samples per second times 2 bytes, matching the
                // block align of 2 and 16 bits below.
                writer.Write(16000);
                writer.Write((short)2);
                writer.Write((short)16);
                writer.Write(Encoding.ASCII.GetBytes("data"));
                writer.Write(2 * samples.Length);
                foreach (var sample in samples)
                {
                    // Scales by 32767 and truncates toward zero, so 0.25 becomes 8191. Samples
                    // here stay inside [-0.25, 0.25), so the cast never overflows.
                    writer.Write((short)(sample * short.MaxValue));
                }
            }
            return path;
        }

        private UplinkScoringConfig Config(UplinkScoringMode mode)
        {
            // Each test gets its own empty repository; Mode picks between creating a session and
            // rescoring config.SessionFile.
            return new UplinkScoringConfig(false, string.Empty)
            {
                Mode = mode,
                ScoringModel = ScoreModel.P862,
                SampleRate = AudioSampleRate.Rate8kHz,
                ReferenceFilePath = _reference,
                AudioServerInfo = new AudioServerInfo("user", "secret", _server.Host),
                Repository = new LoggingSessionRepository()
            };
        }

        /// <summary>
        /// Starts the session into output and waits until its last enabled channel is done (the
        /// session saves itself first: its handler was attached before this one).
        /// </summary>
        private static void Run(Session session, ScoringChannel channel, string output)
        {
            // The handler is attached before Start, so a session that finishes quickly still sets
            // the event.
            var done = new ManualResetEvent(false);
            channel.DownloadsComplete += (s, e) => done.Set();
            session.Start(output);
            // Waits at most 60 s, so a session that never completes fails the test instead of
            // hanging it.
            Assert.True(done.WaitOne(60000));
            Assert.False(session.IsRunning);
        }

        [Fact]
        public void NewSessionScoresTheWindowsUplinkFilesOfTheSelectedFolderAndSavesTheEnabledChannels()
        {
            var config = Config(UplinkScoringMode.CreateNewSession);
            // Two channels with only channel 0 enabled. The window runs from today's midnight to
            // the next, which holds the 00:30 recording.
            var session = new Session(config, 2) { StartTimeUTC = Today, EndTimeUTC = Today.AddDays(1) };
            var channel = session.Channels[0];
            channel.IsEnabled = true;
            // Only enabled channels get folders, so channel 1 keeps an empty list.
            session.GetServerDirectories();
            channel.SelectedDirectory = Assert.Single(channel.Directories);
            Assert.Empty(session.Channels[1].Directories);
            var output = Path.Combine(_root, "out", "run.nmf");
            Directory.CreateDirectory(Path.GetDirectoryName(output));

            Run(session, channel, output);

            var saved = LoggingSessionFile.Parse(output);
            var entry = Assert.Single(config.Repository.GetAllItems());
            Assert.Equal(output, entry.FilePath);
            // A new repository reads the session back from the repository's file.
            var repository = new LoggingSessionRepository();
            repository.Load();
            Assert.Equal(entry.ID, Assert.Single(repository.GetAllItems()).ID);
            Assert.Equal(_server.Host, saved.AudioServerAlias);
            // The disabled channel is left out; yesterday's file is outside the window.
            var logger = Assert.Single(saved.ChannelLoggers);
            Assert.Equal(0u, logger.ChannelMetaData.LogicalChannelIndex);
            Assert.True(logger.IsComplete);
            var result = Assert.Single(logger.GetMessages<P862SummaryResultMessage>());
            // The timestamp is today at 00:30, matching the 003000 in the recording's name.
            Assert.Equal(Today.AddMinutes(30), result.TimeStampUTC);
            Assert.Equal(AudioTransferDirection.Uplink, result.TransferDirection);
            // The half-amplitude copy of the reference scores between 4 and 4.6 under P862.
            Assert.InRange(result.Score, 4f, 4.6f);
            // The channel log lands in a folder named after the output file without its extension,
            // as Channel_<index>.txt.
            Assert.True(File.Exists(Path.Combine(_root, "out", "run", "Channel_0.txt")));
            Assert.Equal(ExternalDevice.NomadLog, logger.TaskDescriptor.SelectedExternalDevice);
        }

        [Fact]
        public void ExistingSessionGetsTheScoreOfItsMobileChannelsCycleReplacedAndTakesTheOldSessionsPlace()
        {
            // Checked first, so a wrong factory mapping fails here rather than somewhere in the
            // scoring.
            var descriptor = TaskDescriptorFactory.CreateTaskDescriptor(TaskType.AQ_MOBILE);
            Assert.IsType<MobileAQTaskDescriptor>(descriptor);
            var logger = new TaskChannelLogger(Path.Combine(_root, "drive", "drive_0.txt"), 0, descriptor);
            // The channel's window runs from its first to its last message: 00:00 to 00:30:05.
            logger.AddMessage(new CallControlEventMessage(new MessageHeader(0, Today, false, 0, 0, 0), CallControlEventType.DIAL_REQUEST));
            // This earlier result sits 1805 s after midnight, carries its own 00:30 timestamp and
            // is classified Error. The assertions below expect the same message time with a new
            // classification and score.
            logger.AddMessage(new P862SummaryResultMessage(new MessageHeader(0, Today.AddSeconds(1805), false, 0, 0, 0), 1, Today.AddMinutes(30),
                AudioTransferDirection.Uplink, 0, 0, 0, "", AudioClassification.Error, 0));
            var old = new LoggingSessionFile(Path.Combine(_root, "drive.nmf"));
            old.AddChannelLogger(logger);
            old.Save();
            var config = Config(UplinkScoringMode.UseExistingSession);
            // The saved session is parsed back from disk, so the session under test starts from a
            // file, and the repository holds that same instance.
            config.SessionFile = LoggingSessionFile.Parse(old.FilePath);
            config.Repository.Add(config.SessionFile);
            var session = new Session(config, 2);
            var channel = session.Channels[0];
            // Only channel 0, which has a logger in the session file, starts enabled.
            Assert.True(channel.IsEnabled);
            Assert.False(session.Channels[1].IsEnabled);
            session.GetServerDirectories();
            channel.SelectedDirectory = Assert.Single(channel.Directories);
            var output = Path.Combine(_root, "rescored.nmf");

            Run(session, channel, output);

            // The repository still has one entry, now pointing at the rescored file, so the old
            // session's entry is replaced rather than joined.
            Assert.Equal(output, Assert.Single(config.Repository.GetAllItems()).FilePath);
            var rescored = Assert.Single(LoggingSessionFile.Parse(output).ChannelLoggers);
            var result = Assert.Single(rescored.GetMessages<P862SummaryResultMessage>());
            // The header time stays at 1805 s while the classification changes from Error to
            // Normal.
            Assert.Equal(Today.AddSeconds(1805), result.Header.DateTime);
            Assert.Equal(AudioClassification.Normal, result.Classification);
            Assert.InRange(result.Score, 4f, 4.6f);
            // The dial request is carried over as the only message of its kind.
            Assert.Single(rescored.GetMessages<CallControlEventMessage>());
        }

        [Fact]
        public void ChannelListsTheFoldersOfItsWindowAndThoseOfDecemberBeforeIt()
        {
            var year = DateTime.UtcNow.Year;
            // Today's folder is removed, so only the three folders made below can match.
            Directory.Delete(Path.Combine(_root, "server", "5551-123-" + Today.ToString("MMdd")), true);
            // Folder names end in month and day, as the constructor's MMdd shows.
            foreach (var name in new[] { "5551-123-1231", "5552-123-1205", "5553-123-1130" })
            {
                Directory.CreateDirectory(Path.Combine(_root, "server", name));
            }
            // A single channel over the whole last day of the current year.
            var session = new Session(Config(UplinkScoringMode.CreateNewSession), 1)
            {
                StartTimeUTC = new DateTime(year, 12, 31, 0, 0, 0),
                EndTimeUTC = new DateTime(year, 12, 31, 23, 59, 59)
            };
            session.Channels[0].IsEnabled = true;

            // Only the folder ending 1130 is dropped. The names are sorted before comparing, so
            // the server's listing order does not matter.
            session.GetServerDirectories();

            // 31 December is inside the window; 5 December is before it but kept as last year's.
            Assert.Equal(new[] { "5551", "5552" }, session.Channels[0].Directories.Select(d => d.DNIS).OrderBy(d => d));
        }
    }
}
