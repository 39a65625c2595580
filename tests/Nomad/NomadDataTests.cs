/*
 * Runs the data layer's jobs against local services, SpreadsheetGear workbooks and files in a
 * per-test temporary folder: descriptors and their metadata, task configurations, logging sessions
 * and their completion from CDR and RTTM data, report pages and workbooks, KML export, batch PESQ
 * scoring, mobile-terminated sessions and CDR search. The constructor creates the folder and
 * Dispose deletes it with everything the test wrote. Message times are Start plus seconds, built
 * by Call and the local lambdas, and Channel makes channel loggers inside the folder with a fixed
 * calling number. Tests that start a web service stop it in finally, so a failed assertion still
 * releases its port.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using NAudio.Wave;
using SpreadsheetGear;
using Miroria.Components.Hardware.Enums;
using Welsaro.Components.Messages;
using Welsaro.Components.Scoring;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.TaskFramework.Tasks;
using Welsaro.Nomad.BatchScoring.Core;
using Welsaro.Nomad.Data.CallCollections;
using Welsaro.Nomad.Data.LoggingSessions.Completion;
using Welsaro.Nomad.Data.LoggingSessions.Extensions;
using Welsaro.Nomad.Data.LoggingSessions.Model;
using Welsaro.Nomad.Data.RTTM;
using RttmService.StandIn;
using CallProxyService.StandIn;
using CDRProxyService.StandIn;
using Welsaro.Nomad.Data.CDR;
using Welsaro.Nomad.Data.CDRProxy;
using Welsaro.Nomad.Data.CallProxy;
using Welsaro.Nomad.Data.CallProxyService;
using Welsaro.Tests.UplinkScores;
using Welsaro.Nomad.Data.Reports;
using Welsaro.Nomad.Data.Reports.Pages;
using Welsaro.Nomad.Data.TaskDescriptors;
using Welsaro.Nomad.Data.Tasks;
using Xunit;

namespace Welsaro.Tests.Nomad
{
    /// <summary>
    /// 030's jobs through its own code: the descriptors made by task type as tasks.config registers
    /// them, task configurations kept by name, a logging session saved, read back, completed (CDR proxy
    /// stand-in), reported and exported to KML, a channel's call figures written to the report's workbook
    /// (SpreadsheetGear stand-in), and a batch scored with 021's PESQ (MOS.dll stand-in).
    /// </summary>
    public class NomadDataTests : IDisposable
    {
        /// <summary>
        /// Every message time below is this fixed UTC time plus a number of seconds, so the windows
        /// in the comments are offsets from it.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// The GUID's "N" format has no hyphens; each test instance gets a folder of its own.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "nomad" + Guid.NewGuid().ToString("N"));

        public NomadDataTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            // Recursive, so the session files, channel logs, CSVs and workbooks a test left go
            // with the folder.
            Directory.Delete(_folder, true);
        }

        private static ClientCallResultMessage Call(uint callId, int second, CallResult result)
        {
            // A client call result on channel 0 timed Start plus second; every other figure is the
            // same for each call, so tests differ only in id, time and result.
            return new ClientCallResultMessage(new MessageHeader(0, Start.AddSeconds(second), false, 0, 0, 0), callId, 45, 5, 60, 20, result);
        }

        /// <summary>A channel log of the session "drive" in the test folder, with its numbers and messages.</summary>
        private TaskChannelLogger Channel(uint index, TaskType taskType, string numberToDial, params IMessage[] messages)
        {
            // The log path sits in the "drive" subfolder beside "drive.nmf", the session the tests
            // save, and the descriptor is a fresh default for the task type.
            var logger = new TaskChannelLogger(Path.Combine(_folder, "drive", "drive_" + index + ".txt"), index, TaskDescriptorFactory.CreateTaskDescriptor(taskType));
            logger.ChannelMetaData.NumberToDial = numberToDial;
            // The calling number is the same for every channel; the CDR tests match it against the
            // ANI 14445556666, which adds the country code 1.
            logger.ChannelMetaData.NumberDialingFrom = "4445556666";
            foreach (var message in messages)
            {
                logger.AddMessage(message);
            }
            return logger;
        }

        [Fact]
        public void MobileToMobileCallPerformanceDescriptorIsMadeByTaskTypeAndItsFarEndRunsTheSameSchedule()
        {
            var descriptor = Assert.IsType<CallPerformanceTaskDescriptor>(TaskDescriptorFactory.CreateTaskDescriptor(TaskType.CPMO2MTVQ));
            Assert.Equal("Mobile to Mobile Originated with Voice Quality", descriptor.FriendlyTaskTypeName);
            Assert.True(descriptor.NeedsExternalDevice);
            descriptor.SelectedExternalDevice = ExternalDevice.MobileToMobile;
            descriptor.Attempts = 7;

            // The far end is derived from the near end: the MO type maps to its MT counterpart,
            // the device to its slave, the channel index comes from the argument (3), and Attempts
            // (7) is copied.
            var farEnd = Assert.IsType<CallPerformanceTaskDescriptor>(descriptor.GetComplimentaryTaskDescriptor(3));

            Assert.Equal(TaskType.CPMT2MOVQ, farEnd.TaskType);
            Assert.Equal(ExternalDevice.MobileToMobileSlave, farEnd.SelectedExternalDevice);
            Assert.Equal(3u, farEnd.ExternalDeviceChannelIndex);
            Assert.Equal(7, farEnd.Attempts);
        }

        [Fact]
        public void OlderCallControlMetadataReadsBackAsCallPerformanceWithVoiceQuality()
        {
            var descriptor = (CallPerformanceTaskDescriptor)TaskDescriptorFactory.CreateTaskDescriptor(TaskType.CPMOVQ);
            descriptor.NumberToDial = "5551234";
            var metadata = descriptor.MetaData;
            // Only the type name is rewritten to the older "CC_MO"; reading it back must give
            // CPMOVQ with the number kept and the SCO packet type set.
            metadata["TaskType"] = "CC_MO";

            var read = Assert.IsType<CallPerformanceTaskDescriptor>(TaskDescriptorFactory.CreateTaskDescriptor(metadata));

            Assert.Equal(TaskType.CPMOVQ, read.TaskType);
            Assert.Equal("5551234", read.NumberToDial);
            Assert.Equal(ScoPacketType.Mask549, read.ScoPacketType);
        }

        [Fact]
        public void DataDialerAndLandlineDescriptorsAreMadeByTaskTypeAndReadBackFromTheirMetadata()
        {
            var dialer = Assert.IsType<DatumDialerTaskDescriptor>(TaskDescriptorFactory.CreateTaskDescriptor(TaskType.DATUM_DIALER));
            dialer.DeviceCode = "DC-42";
            var landline = Assert.IsType<LandLineTaskDescriptor>(TaskDescriptorFactory.CreateTaskDescriptor(TaskType.LLMTVQ));
            landline.Attempts = 4;
            landline.DurationSeconds = 30;
            landline.WaitDurationSeconds = 5;
            landline.CallInitMode = CallInitMode.Variable;

            // Both descriptors are rebuilt from their own MetaData, so every field set above must
            // survive the round trip.
            var readDialer = Assert.IsType<DatumDialerTaskDescriptor>(TaskDescriptorFactory.CreateTaskDescriptor(dialer.MetaData));
            var readLandline = Assert.IsType<LandLineTaskDescriptor>(TaskDescriptorFactory.CreateTaskDescriptor(landline.MetaData));

            Assert.Equal("DC-42", readDialer.DeviceCode);
            // A field without name and value first in the XML is dropped, and the fields after it are read.
            var xml = dialer.GetXElement();
            xml.AddFirst(new XElement("descriptorfield"));
            Assert.Equal("DC-42", Assert.IsType<DatumDialerTaskDescriptor>(TaskDescriptorFactory.CreateTaskDescriptor(xml)).DeviceCode);
            // Type and class name come back from metadata; the time below is 4 × 75 + 3 × 5 = 315
            // s.
            Assert.Equal(TaskType.LLMTVQ, readLandline.TaskType);
            Assert.Equal("Landline", readLandline.FriendlyTaskClassName);
            // 4 calls of 30 s plus the 45 s access timeout (variable initiation), 3 waits of 5 s.
            Assert.Equal(TimeSpan.FromSeconds(4 * 75 + 3 * 5), readLandline.EstimatedTaskTime());
        }

        [Fact]
        public void LoggingSessionIsSavedAndReadBackWithItsSettingsAndChannels()
        {
            var path = Path.Combine(_folder, "drive.nmf");
            var descriptor = (CallPerformanceTaskDescriptor)TaskDescriptorFactory.CreateTaskDescriptor(TaskType.CPMOVQ);
            descriptor.NumberToDial = "5551234";
            // The logger's channel index is 1 while its file is drive_0; lookups go by the index.
            var logger = new TaskChannelLogger(Path.Combine(_folder, "drive", "drive_0.txt"), 1, descriptor);
            logger.AddMessage(Call(1, 60, CallResult.SUCCESS));
            logger.AddMessage(Call(2, 150, CallResult.DROP));
            var session = new LoggingSessionFile(path)
            {
                StartTimeUTC = Start,
                EndTimeUTC = Start.AddMinutes(5),
                CallServerAlias = "US2",
                AudioServerAlias = "http://127.0.0.1:8080",
                UseCDR = true,
                AppVersion = "1.9"
            };
            session.AddChannelLogger(logger);
            session.Save();

            // IsLoggingSessionFile tells the session file apart from a channel log, even one the
            // session itself wrote.
            Assert.True(LoggingSessionFile.IsLoggingSessionFile(path));
            Assert.False(LoggingSessionFile.IsLoggingSessionFile(logger.FilePath));
            // Parse rebuilds the session from disk, its channel loggers included;
            // GetChannelLoggerByChannel(1) must return that same logger object, and its messages
            // keep their order.
            var read = LoggingSessionFile.Parse(path);

            Assert.Equal(Start.AddMinutes(5), read.EndTimeUTC);
            Assert.Equal("US2", read.CallServerAlias);
            Assert.Equal("http://127.0.0.1:8080", read.AudioServerAlias);
            Assert.True(read.UseCDR);
            Assert.Equal("1.9", read.AppVersion);
            var channel = Assert.Single(read.ChannelLoggers);
            Assert.Same(channel, read.GetChannelLoggerByChannel(1));
            Assert.Equal("5551234", Assert.IsType<CallPerformanceTaskDescriptor>(channel.TaskDescriptor).NumberToDial);
            Assert.Equal(new[] { CallResult.SUCCESS, CallResult.DROP }, channel.GetMessages<ClientCallResultMessage>().Select(m => m.Result).ToArray());
        }

        [Fact]
        public void TaskConfigurationAddedUnderAnExistingNameReplacesThatOneOnly()
        {
            // Each configuration is named "cfg-" plus its task type, so adding AQ_RECORD_ONLY
            // twice reuses a name.
            Func<TaskType, TaskConfig> config = type => new TaskConfig { Name = "cfg-" + type, TaskDescriptor = TaskDescriptorFactory.CreateTaskDescriptor(type) };
            var repository = new TaskConfigRepository();
            repository.Add(config(TaskType.AQ_RECORD_ONLY));
            repository.Add(config(TaskType.CPMOVQ));
            var again = config(TaskType.AQ_RECORD_ONLY);

            // The old entry under that name goes and the new one is appended, so the order becomes
            // CPMOVQ then AQ_RECORD_ONLY and the lookup returns the new object.
            repository.Add(again);

            Assert.Equal(new[] { "cfg-CPMOVQ", "cfg-AQ_RECORD_ONLY" }, repository.GetAllItems().Select(c => c.Name));
            Assert.Same(again, repository.GetItem("cfg-AQ_RECORD_ONLY"));
        }

        [Fact]
        public void CompletionAddsTheCallDetailRecordsFromTheCdrProxyAndEndsWithEachChannelsStatus()
        {
            var service = new CDRProxyServiceStandIn();
            service.Start("http://127.0.0.1:18738/CDRProxyService.svc");
            try
            {
                // Call server "UN" needs no alias look-up; its record of channel 1's call (35 s to 60 s by the client) ends before the client's result.
                service.Calls.Add(new CDRProxyServiceStandIn.StoredCall
                {
                    CallServerAlias = "cs-un01.example",
                    Call = new Call { DNIS = "15551234567", ANI = "14445556666", StartTimeUTC = Start.AddSeconds(36), EndTimeUTC = Start.AddSeconds(58) }
                });
                var path = Path.Combine(_folder, "drive.nmf");
                // Channel 0 dials 5551234567 from 4445556666, the stored record's DNIS and ANI
                // without the leading 1; channel 1's 5559999999 has no record, and channel 2 is a
                // DELAY task with nothing to dial.
                var session = new LoggingSessionFile(path) { StartTimeUTC = Start, EndTimeUTC = Start.AddMinutes(5), CallServerAlias = "UN", UseCDR = true };
                session.AddChannelLogger(Channel(0, TaskType.CPMOVQ, "5551234567", Call(1, 60, CallResult.SUCCESS)));
                session.AddChannelLogger(Channel(1, TaskType.CPMOVQ, "5559999999", Call(2, 60, CallResult.DROP)));
                session.AddChannelLogger(Channel(2, TaskType.DELAY, string.Empty));
                session.Save();

                // One completer per channel: Success, Incomplete for channel 1 with no record, and
                // Success for the delay channel; the session read back is not complete while a
                // channel is not.
                session.CompleteData();

                Assert.Equal(new[] { DataCompleterStatus.Success, DataCompleterStatus.Incomplete, DataCompleterStatus.Success }, session.DataCompleters.Select(c => c.Status).ToArray());
                var read = LoggingSessionFile.Parse(path);
                Assert.False(read.IsComplete);
                Assert.True(read.ChannelLoggers[0].IsComplete);
                var cdr = Assert.Single(read.ChannelLoggers[0].GetMessages<CDRResultMessage>());
                Assert.Equal("14445556666", cdr.ANI);
                // The CDR keeps the record's own end (58 s), not the client's 60 s.
                Assert.Equal(Start.AddSeconds(58), cdr.EndTimeUTC);
                Assert.Empty(read.ChannelLoggers[1].GetMessages<CDRResultMessage>());
                // Logger index 0's completed log goes into "Channel 1", a one-based folder, with
                // "_completed" added to its file name.
                Assert.True(File.Exists(Path.Combine(_folder, "drive", "Channel 1", "drive_0_completed.txt")));
            }
            finally
            {
                service.Stop();
            }
        }

        [Fact]
        public void ChannelCallFiguresAreWrittenToTheDevicePerformancePage()
        {
            var channel = new NomadReportChannel(1);
            channel.MessageList.Add(Call(1, 60, CallResult.SUCCESS));
            channel.MessageList.Add(Call(2, 150, CallResult.DROP));
            channel.MessageList.Add(Call(3, 240, CallResult.BUSY));
            channel.MessageList.Add(Call(4, 300, CallResult.BC_ERROR));
            // CalculateValues must run before the page reads the channel's figures.
            channel.CalculateValues();
            var workbook = Factory.GetWorkbook();
            // The page finds its sheet by name, as the assertion below does, so the empty
            // workbook's first sheet is renamed to match.
            workbook.Worksheets[0].Name = "Device Performance";

            Assert.True(new DevicePerformanceReportPage(new NomadReport(new ReportSourceFile[0], new[] { channel }), false).OutputDataToWorkbook(workbook));

            // Channel 2 is the second slot, worksheet row 10; the Bluetooth error count is column F.
            Assert.Equal(1.0, workbook.Worksheets["Device Performance"].Cells[9, 5].Value);
            Assert.Equal(4f, channel.Attempts);
            // Of the four attempts, SuccessInitPercent is 66.667 (2 of 3) and DropPercent 50 (1 of
            // 2), checked to three decimals.
            Assert.Equal(2f / 3 * 100, channel.SuccessInitPercent, 3);
            Assert.Equal(50f, channel.DropPercent, 3);
        }

        [Fact]
        public void DelayResultsOfEachChannelAreWrittenBelowTheChannelBefore()
        {
            Func<uint, NomadReportChannel> channel = index =>
            {
                var delays = new NomadReportChannel(index);
                // Each channel gets a single delay result under its own index in the header and
                // message.
                delays.MessageList.Add(new DelayResultMessage(new MessageHeader(index, Start, false, 0, 0), index, 10, 1 - index, 10, 1, 1, 1500));
                return delays;
            };
            var workbook = Factory.GetWorkbook();
            workbook.Worksheets[0].Name = "Delay Measurements";

            Assert.True(new DelayMeasurementsPage(new NomadReport(new ReportSourceFile[0], new[] { channel(0), channel(1) }), false).OutputDataToWorkbook(workbook));

            // Each channel: its header row, then a row per result (source channel in column D, one-based).
            var cells = workbook.Worksheets["Delay Measurements"].Cells;
            // Zero-based rows: 0 is channel 0's header, 1 its result ("1"), 2 channel 1's header
            // starting "Date/Time" and 3 its result ("2"), so each block is a header plus one row
            // per result.
            Assert.Equal("1", cells[1, 3].Value);
            Assert.Equal("Date/Time", cells[2, 0].Value);
            Assert.Equal("2", cells[3, 3].Value);
        }

        [Fact]
        public void SessionReportWorkbookHoldsTheChannelsFiguresOnTheTemplatesSheets()
        {
            var session = new LoggingSessionFile(Path.Combine(_folder, "drive.nmf"));
            // The BC_ERROR call is what makes channel 0's Bluetooth error count 1.
            session.AddChannelLogger(Channel(0, TaskType.CPMOVQ, "5551234567", Call(1, 60, CallResult.SUCCESS), Call(2, 150, CallResult.BC_ERROR)));
            var scoreTime = Start.AddSeconds(200);
            session.AddChannelLogger(Channel(1, TaskType.AQ_BASE, "5550001111",
                new P863SummaryResultMessage(new MessageHeader(1, scoreTime, true, 45.1, -93.2), 1, scoreTime, AudioTransferDirection.Downlink, 3.75f, 0, 12, "c1.wav", AudioClassification.Normal, 0)));
            // A device-monitor export of channel 2 beside the session: five title rows, then columns B, D, E and G that the report drops.
            Func<int, string> time = second => scoreTime.AddSeconds(second).ToOADate().ToString("R", System.Globalization.CultureInfo.InvariantCulture);
            // Of the five rows (-20, -10, 0, +5 and +10 s from the score), only those at 0 and 5 s
            // fall in the score's window: 40 and 50 give min 40, average 45, max 50, and the 90s
            // are left out.
            File.WriteAllLines(Path.Combine(_folder, "drive_1.csv"), new[] { "Export", "", "", "", "",
                "Index,B,Device,D,E,Time,G,[Call Test][VoLTE][RTP Analysis]Rx Delay (Avg)",
                "1,x,dm,x,x," + time(-20) + ",x,90", "2,x,dm,x,x," + time(-10) + ",x,90", "3,x,dm,x,x," + time(0) + ",x,40",
                "4,x,dm,x,x," + time(5) + ",x,50", "5,x,dm,x,x," + time(10) + ",x,90" });
            var path = Path.Combine(_folder, "drive.xlsx");

            SessionReport.SaveWorkbook(session, path, false);

            var workbook = Factory.GetWorkbook(path);
            // Device Overview: a column per channel from C, the number to dial on row 16 and the input level (the downlink score's hardware level) on row 18.
            Assert.Equal("5551234567", workbook.Worksheets["Device Overview"].Cells[15, 2].Value);
            // Column D is the second channel column from C, that is channel index 1; the level 12
            // comes from the score message and is stored as text.
            Assert.Equal("12", workbook.Worksheets["Device Overview"].Cells[17, 3].Value);
            // Device Performance: channel 1's row 9, the Bluetooth error count in column F.
            Assert.Equal(1.0, workbook.Worksheets["Device Performance"].Cells[8, 5].Value);
            // VQ_MOSData: the score's row from row 3 with its time, position and channel 2's downlink score in column E.
            var scores = workbook.Worksheets["VQ_MOSData"].Cells;
            // Six decimal places of an OLE date are about 0.09 s, since 0.000001 of a day is
            // 0.0864 s.
            Assert.Equal(scoreTime.ToOADate(), (double)scores[2, 0].Value, 6);
            Assert.Equal(45.1, scores[2, 1].Value);
            Assert.Equal(3.75, scores[2, 4].Value);
            // DM Analysis: channel 2's score on row 11 with the delays logged in its ten seconds (min/average/max) in its block from column P.
            Assert.Equal("[Call Test][VoLTE][RTP Analysis]Rx Delay (Avg)", workbook.Worksheets["DM_CH_2"].Cells[0, 3].Value);
            // Zero-based column 16 is Q, inside channel 2's block, which starts at P.
            Assert.Equal(3.75, workbook.Worksheets["DM Analysis"].Cells[10, 3].Value);
            Assert.Equal("40/45/50", workbook.Worksheets["DM Analysis"].Cells[10, 16].Value);
        }

        [Fact]
        public void KmlExportPlacesTheSessionsScoresAndCallsAtTheirLoggedPositions()
        {
            Func<int, double, double, CallResult, IMessage> call = (second, lat, lon, result) =>
                new ClientCallResultMessage(new MessageHeader(0, Start.AddSeconds(second), lat != 0, lat, lon, 0), (uint)second, 45, 5, 60, 20, result);
            Func<uint, double, AudioTransferDirection, float, IMessage> score = (cycle, lat, direction, mos) =>
                new P863SummaryResultMessage(new MessageHeader(1, Start.AddSeconds(cycle * 20), true, lat, -93.5), cycle, Start.AddSeconds(cycle * 20), direction, mos, 0, 0, "c.wav", AudioClassification.Normal, 0);
            var session = new LoggingSessionFile(Path.Combine(_folder, "drive.nmf"));
            session.AddChannelLogger(Channel(0, TaskType.CPMOVQ, "5551234567",
                call(60, 45.1, -93.2, CallResult.SUCCESS), call(150, 45.2, -93.3, CallResult.DROP), call(240, 0, 0, CallResult.SUCCESS)));
            session.AddChannelLogger(Channel(1, TaskType.AQ_BASE, "5550001111",
                score(1, 45.3, AudioTransferDirection.Downlink, 3.9f), score(2, 45.4, AudioTransferDirection.Uplink, 3.0f), score(3, 45.5, AudioTransferDirection.Downlink, 2.0f)));
            var path = Path.Combine(_folder, "drive.kml");

            // Thresholds 3.5 and 2.5: downlink 3.9 is over 3.5 (green), uplink 3.0 lies between
            // (yellow), downlink 2.0 is under 2.5 (red); calls are green for SUCCESS and red for
            // DROP, and coordinates are written longitude, latitude, altitude.
            Assert.True(session.ExportKml(path, 3.5f, 2.5f).Success);

            XNamespace kml = "http://www.opengis.net/kml/2.2";
            var placemarks = XDocument.Load(path).Descendants(kml + "Placemark")
                .Select(p => (string)p.Element(kml + "styleUrl") + " " + (string)p.Descendants(kml + "coordinates").Single()).ToArray();
            // The call logged without a position is left out; channel 2's scores by direction, coloured by the thresholds.
            Assert.Equal(new[]
            {
                "#green-pushpin -93.2,45.1,0", "#red-pushpin -93.3,45.2,0",
                "#green-pushpin -93.5,45.3,0", "#red-pushpin -93.5,45.5,0", "#yellow-pushpin -93.5,45.4,0"
            }, placemarks);
        }

        [Fact]
        public void BatchScoresEachDegradedFileAgainstTheReferenceAndWritesALineEach()
        {
            // Seeding with 1 makes the noise the same on every run.
            var random = new Random(1);
            // 24000 samples, 3 s at 8000 Hz; in each 4000-sample half second the first 2400 are
            // noise in ±0.25 and the rest silence, giving 0.3 s bursts.
            var reference = Enumerable.Range(0, 3 * 8000).Select(i => i % 4000 < 2400 ? (float)(random.NextDouble() - 0.5) / 2 : 0f).ToArray();
            var referencePath = Wav("reference.wav", reference);
            // The last file is listed but missing: its score fails and is left out.
            var degraded = new[] { Wav("a.wav", reference.Select(s => s / 2).ToArray()), Wav("b.wav", reference), Path.Combine(_folder, "c.wav") };
            var config = new BatchProcessConfig(null, false, true, false)
            {
                ReferenceFileName = referencePath,
                OutputFileName = Path.Combine(_folder, "scores.txt")
            };
            config.DegradedFiles.AddRange(degraded);
            var processor = new BatchProcessor(config);
            var done = new ManualResetEvent(false);
            BatchResult result = null;
            var scored = new List<string>();
            // CycleComplete is raised on channel 0 for every listed file, the missing one
            // included, so scored holds all three in order; BatchComplete releases the wait, which
            // allows up to 60 s.
            processor.Channels[0].CycleComplete += (s, e) => scored.Add(e.ArgValue.FilePath);
            processor.BatchComplete += (s, e) => { result = e.ArgValue; done.Set(); };

            processor.Start();

            Assert.True(done.WaitOne(60000));
            Assert.Equal(degraded, scored);
            // Only the two files that were scored enter the P.862 statistics, the lower of them
            // between 4 and 4.6.
            Assert.Equal(2, result.P862Stats.ScoreStats.Count);
            Assert.InRange(result.P862Stats.ScoreStats.Min, 4f, 4.6f);
            // One tab-separated line per listed file: path, "P862", then the score, which is empty
            // for the missing file, hence the two tabs.
            var lines = File.ReadAllLines(config.OutputFileName);
            Assert.Equal(3, lines.Length);
            Assert.StartsWith(degraded[0] + "\tP862\t4.", lines[0]);
            Assert.StartsWith(degraded[2] + "\tP862\t\t", lines[2]);
        }

        [Fact]
        public void RttmCompletionGivesEachCallTheDevicesRfReportsAndCachesWhatIsMissing()
        {
            var service = new RttmServiceStandIn();
            service.Start(UplinkScoreServiceTests.FreePort());
            try
            {
                // Reports of this device during the first call (35 s to 60 s) only; the second call (125 s to 150 s) has none.
                service.Reports.Add(new RttmServiceStandIn.Report { DeviceCode = "DC-42", TimeStampUTC = Start.AddSeconds(50), Values = { { "Rsrp", "-95" } } });
                // This report belongs to DC-7, not the logger's device, so the second call still
                // has no data.
                service.Reports.Add(new RttmServiceStandIn.Report { DeviceCode = "DC-7", TimeStampUTC = Start.AddSeconds(140) });
                // DatumBaseAddress is static, so RTTM requests made after this go to the local
                // service.
                RttmDataRequestEntity.DatumBaseAddress = service.Url;
                var descriptor = TaskDescriptorFactory.CreateTaskDescriptor(TaskType.DATUM_DIALER);
                var logger = new TaskChannelLogger(Path.Combine(_folder, "drive", "drive_0.txt"), 0, descriptor);
                // Each call runs 35–60 s and 125–150 s by the dial requests and results below.
                logger.ChannelMetaData.DeviceCode = "DC-42";
                // Each call runs from its dial request to its result.
                logger.AddMessage(new CallControlEventMessage(new MessageHeader(0, Start.AddSeconds(35), false, 0, 0, 0), CallControlEventType.DIAL_REQUEST));
                logger.AddMessage(Call(1, 60, CallResult.SUCCESS));
                logger.AddMessage(new CallControlEventMessage(new MessageHeader(0, Start.AddSeconds(125), false, 0, 0, 0), CallControlEventType.DIAL_REQUEST));
                logger.AddMessage(Call(2, 150, CallResult.SUCCESS));
                var session = new LoggingSessionFile(Path.Combine(_folder, "drive.nmf"));
                session.AddChannelLogger(logger);

                // Element 0 is this session's only channel; the first call gets the report at 50
                // s, the second none, so the state is Incomplete and one cycle is reported
                // missing.
                var completion = session.CompleteRttm()[0];

                Assert.Equal(Welsaro.Nomad.Data.LoggingSessions.Completion.DataCompleterStatus.Incomplete, completion.State);
                Assert.Equal("No RTTM data found for 1 cycle", completion.Message);
                Assert.Equal("-95", completion.CallMessages[0].RttmMessages.Single().Fields["Rsrp"]);
                // Single proves one request reached the service, for DC-42 over the session's
                // dates.
                Assert.Contains("/webservices/tes.svc/devices/DC-42/rttm?startDate=", service.Requests.Single());
                // The cache under the "drive" folder holds two merged rows, as many as there are
                // calls.
                Assert.Equal(2, RttmCompletionCache.GetMergedRowsForReport(Path.Combine(_folder, "drive")).Count);
                // One call of two without RF data gives 50%.
                Assert.Equal("Missing RF Data - 50%", session.GetSessionRttmStatus());
            }
            finally
            {
                service.Stop();
            }
        }

        [Fact]
        public void MobileTerminatedSessionIsPostedAndItsCallsComeBackAsChannelMessages()
        {
            var service = new CallProxyServiceStandIn();
            service.Start("http://127.0.0.1:18737/CallProxyService.svc");
            try
            {
                // StartSession returns the termination number of the campaign's call server, found
                // by its alias US2.
                service.CallServers.Add(new OutboundCallServer { Alias = "US2", CampaignTerminationNo = "8005550000" });
                // Only the second channel's number has an outcome set; the first channel's call
                // comes back as SUCCESS.
                service.Outcomes["15550000002"] = CampaignCallResult.Busy;
                var campaign = new CallCampaignDescriptor
                {
                    CampaignGuid = Guid.NewGuid(), Name = "drive", AccessTimeoutSeconds = 30, WaitTimeSeconds = 5,
                    DurationSeconds = 10, Attempts = 1, CallInitiationMode = CallInitMode.Fixed, CallServerAlias = "US2"
                };
                campaign.ChannelList.Add(new CallChannelDescriptor(0, "5550000001"));
                campaign.ChannelList.Add(new CallChannelDescriptor(1, "15550000002"));
                var session = new CallSessionDescriptor { SessionGuid = Guid.NewGuid(), ClientID = "nomad" };
                session.CampaignList.Add(campaign);

                Assert.Equal("8005550000", MTSession.StartSession(session));

                // A 10-digit number on a US call server gets the country code.
                Assert.Equal("15550000001", service.Campaigns[campaign.CampaignGuid].Channels[0].DNIS);
                var answered = MTSession.GetMTMessages(campaign.CampaignGuid, 0);
                Assert.Equal(new[] { CallControlEventType.DIAL_REQUEST, CallControlEventType.CONNECTION_CONFIRMED },
                    answered.OfType<CallControlEventMessage>().Select(m => m.EventType).ToArray());
                Assert.Equal(CallResult.SUCCESS, answered.OfType<ServerCallResultMessage>().Single().Result);
                var busy = MTSession.GetMTMessages(campaign.CampaignGuid, 1);
                Assert.Equal(CallResult.BUSY, busy.OfType<ServerCallResultMessage>().Single().Result);
                // Channel 0's single attempt succeeded, so the percentage is 100.
                Assert.Equal(100f, MTSession.GetCallChannels(campaign.CampaignGuid, 0).SuccessfulInitiationPercent);
                Assert.True(MTSession.StopSession(session.SessionGuid));
            }
            finally
            {
                service.Stop();
            }
        }

        [Fact]
        public void CdrSearchKeepsTheEndedCallsOfTheCallingNumberAmongThoseToTheDialledDigits()
        {
            var service = new CDRProxyServiceStandIn();
            var url = "http://127.0.0.1:" + UplinkScoreServiceTests.FreePort() + "/CDRProxyService.svc";
            service.Start(url);
            // The CDR client's address is the user setting CDRProxyServiceURI of 030's internal Settings.
            var settings = typeof(CDRClient).Assembly.GetType("Welsaro.Nomad.Data.Settings").GetProperty("Default").GetValue(null);
            var address = settings.GetType().GetProperty("CDRProxyServiceURI");
            var previous = address.GetValue(settings);
            try
            {
                address.SetValue(settings, url);
                // A null length leaves EndTimeUTC null, a call that never ended.
                Action<string, string, int, int?> add = (dnis, ani, second, length) => service.Calls.Add(new CDRProxyServiceStandIn.StoredCall
                {
                    CallServerAlias = "cs-un01.example",
                    Call = new Call { DNIS = dnis, ANI = ani, StartTimeUTC = Start.AddSeconds(second), EndTimeUTC = length.HasValue ? Start.AddSeconds(second + length.Value) : (DateTime?)null }
                });
                // The first three DNIS end in 4567 and are found; the fourth, 5559999999, is not.
                // Of the callers, 2225556666 still matches the ending 6666 and drops out only once
                // it is widened to 45556666.
                add("15551234567", "14445556666", 10, 60);
                add("5551234567", "14445556666", 100, null);
                add("5551234567", "2225556666", 200, 60);
                add("5559999999", "14445556666", 300, 60);

                // The last 4 dialled digits find the first three. The calling number's ending is
                // widened until one caller is left ("45556666"), and of its calls the one that ended
                // is kept ("UN" needs no alias look-up).
                var found = CDRClient.SearchCdr(Start, Start.AddMinutes(10), "5551234567", "4445556666", 4, "UN", null);

                var call = Assert.Single(found);
                Assert.Equal("14445556666", call.ANI);
                // The kept call ends at its 10 s start plus 60 s, that is 70 s; the same caller's
                // call at 100 s has no end.
                Assert.Equal(Start.AddSeconds(70), call.EndTimeUTC);
            }
            finally
            {
                address.SetValue(settings, previous);
                service.Stop();
            }
        }

        private string Wav(string name, float[] samples)
        {
            var path = Path.Combine(_folder, name);
            // NAudio writes the float samples in -1 to 1 as 16-bit mono at 8000 Hz; the writer's
            // header lengths are final only once the using block disposes it, before the file is
            // scored.
            using (var writer = new WaveFileWriter(path, new WaveFormat(8000, 16, 1)))
            {
                writer.WriteSamples(samples, 0, samples.Length);
            }
            return path;
        }
    }
}
