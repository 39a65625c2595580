/*
 * Builds logging sessions on disk and checks what Report reads back from them. Session writes the
 * given messages through a TaskChannelLogger into a subfolder named after the session, attaches
 * that logger to a LoggingSessionFile, saves the .nmf and returns its path. Report is then built
 * either from that file or from a .nrs source file that lists several sessions. Each test instance
 * gets its own temp folder, deleted in Dispose.
 */
using System;
using System.IO;
using System.Linq;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Components.TaskFramework.Tasks;
using Welsaro.Nomad.Data.LoggingSessions.Model;
using Welsaro.Nomad.ReportGenerator;
using Xunit;

namespace Welsaro.Tests.ReportGenerator
{
    public class ReportGeneratorTests : IDisposable
    {
        private static readonly DateTime Start = new DateTime(2026, 3, 2, 9, 0, 0, DateTimeKind.Utc);
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "report" + Guid.NewGuid().ToString("N"));

        public ReportGeneratorTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private static P862SummaryResultMessage Score(uint channel, uint cycle, AudioTransferDirection direction, float score)
        {
            // Cycle n is stamped n × 20 s after Start, so cycles 1, 2 and 3 fall at 20, 40 and 60
            // s. Every score carries an insertion gain of -1.5.
            var time = Start.AddSeconds(cycle * 20);
            return new P862SummaryResultMessage(new MessageHeader(channel, time), cycle, time, direction, score, -1.5f, 7, "c" + cycle + ".wav", AudioClassification.Normal, 0);
        }

        private string Session(string name, uint channel, params IMessage[] messages)
        {
            var descriptor = TaskDescriptorFactory.CreateTaskDescriptor(TaskType.AQ_BASE);
            // The channel file sits in the session's subfolder with the channel index in its name,
            // for example drive/drive_2.txt.
            var logger = new TaskChannelLogger(Path.Combine(_folder, name, name + "_" + channel + ".txt"), channel, descriptor);
            foreach (var message in messages)
            {
                logger.AddMessage(message);
            }
            var session = new LoggingSessionFile(Path.Combine(_folder, name + ".nmf")) { StartTimeUTC = Start, EndTimeUTC = Start.AddMinutes(5) };
            session.AddChannelLogger(logger);
            session.Save();
            return session.FilePath;
        }

        [Fact]
        public void SessionReportSplitsScoredCyclesByDirectionAndKeepsUserEvents()
        {
            var path = Session("drive", 2,
                Score(2, 1, AudioTransferDirection.Downlink, 3.9f),
                Score(2, 2, AudioTransferDirection.Uplink, 3.1f),
                Score(2, 3, AudioTransferDirection.Downlink, float.NaN),
                new UserEventMessage(new MessageHeader(2, Start.AddSeconds(70)), "tunnel", 1, Start.AddSeconds(70)));

            var report = new Report(path);

            // The report lists channels 0 to 3 even though only channel 2 logged, and channel 0
            // has no sessions.
            Assert.Equal(new uint[] { 0, 1, 2, 3 }, report.VQReport.Channels.Select(c => c.LogicalChannelIndex));
            Assert.Empty(report.VQReport.Channels[0].Sessions);
            var session = Assert.Single(report.VQReport.Channels[2].Sessions);
            // Of the two downlink cycles only cycle 1 is kept, so cycle 3 with its NaN score is
            // dropped. Uplink cycle 2 goes to its own list.
            var downlink = Assert.Single(session.DownlinkCycles);
            Assert.Equal(1u, downlink.Cycle);
            Assert.Equal(3.9f, downlink.Score);
            Assert.Equal(-1.5f, downlink.InsGain);
            Assert.Equal(2u, Assert.Single(session.UplinkCycles).Cycle);
            Assert.Equal("tunnel", Assert.Single(session.EventMessages).Message);
        }

        [Fact]
        public void ReportSourceFileGathersTheSessionsItLists()
        {
            Session("morning", 1, Score(1, 1, AudioTransferDirection.Downlink, 4.0f));
            Session("evening", 1, Score(1, 1, AudioTransferDirection.Uplink, 2.5f));
            var path = Path.Combine(_folder, "week.nrs");
            // The source file starts with %REPORT, followed by bare session file names that lie
            // beside it.
            File.WriteAllLines(path, new[] { "%REPORT", "morning.nmf", "evening.nmf" });

            var report = new Report(path);

            // Sessions come back in the listed order: morning first, then evening.
            var sessions = report.VQReport.Channels[1].Sessions;
            Assert.Equal(2, sessions.Count);
            Assert.Equal(4.0f, Assert.Single(sessions[0].DownlinkCycles).Score);
            Assert.Equal(2.5f, Assert.Single(sessions[1].UplinkCycles).Score);
        }
    }
}
