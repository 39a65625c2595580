/*
 * Tests the OLS client classes ScoreCollector, UplinkScoreCollector and UplinkScoreTracker against
 * local services: an OLS service at a fixed address, plus an uplink score service and a Nomad
 * server on free ports. Each collector is given P862 or P863 summary messages queued for a call's
 * cycles and then downloads scores. The tests check which queued cycles get matched scores and
 * with what values and classifications. Asynchronous results arrive through events that set a
 * ManualResetEventSlim, which Wait blocks on for up to 20 seconds before reading the captured
 * result.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using NomadServer.StandIn;
using OLSService.StandIn;
using UplinkScoreService.Data;
using UplinkScoreService.StandIn;
using Welsaro.Components.Messages;
using Welsaro.Components.OLSClient;
using Welsaro.Components.OLSClient.WelsaroOLS;
using Welsaro.Components.TaskFramework;
using Xunit;

namespace Welsaro.Tests.UplinkScores
{
    /// <summary>The OLS stand-in listens where tests/app.config points the client's endpoint.</summary>
    public class OLSClientTests
    {
        /// <summary>
        /// Mono's WCF looks the endpoint's contract up in every loaded assembly, marking each as
        /// searched before reading its types, so every assembly built against WPF (which Mono lacks,
        /// and which this test run loads) fails one lookup; after that the lookups pass them by.
        /// </summary>
        static void PassMonoContractLookup()
        {
            // The first client that constructs ends the loop at once; it is aborted straight away
            // because only its construction is needed.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    new MuseDataServiceClient().Abort();
                    return;
                }
                catch (System.Reflection.ReflectionTypeLoadException)
                {
                }
            }
        }

        /// <summary>
        /// Shares the call time with UplinkScoreServiceTests so the score timestamps here line up
        /// with that class's data.
        /// </summary>
        static readonly DateTime Call = UplinkScoreServiceTests.Call;

        static ChannelMetaData Channel(uint index)
        {
            // The dialed and dialing numbers match the DNIS and ANI of the scores stored in each
            // test.
            return new ChannelMetaData(index) { NumberToDial = "5551234", NumberDialingFrom = "5559876" };
        }

        static P862SummaryResultMessage Queued(uint channel, uint cycle, DateTime time)
        {
            // Only channel, cycle and time vary; this is an uplink P862 summary whose score and
            // classification the tests expect the collectors to replace.
            return new P862SummaryResultMessage(new MessageHeader(channel, time), cycle, time, AudioTransferDirection.Uplink, 0, 0, 7, "down.wav", AudioClassification.NA, 0);
        }

        static OLSServiceStandIn StartOls()
        {
            PassMonoContractLookup();
            var ols = new OLSServiceStandIn();
            // Two scores for the same number pair at +20 s and +40 s; the second has MOS -1, which
            // the first test expects to come back classified as Error.
            ols.Scores.Add(new OLSServiceStandIn.StoredScore { ANI = "5559876", DNIS = "5551234", Score = new PesqScore { TimeStamp = Call.AddSeconds(20), MOS = 3.8f, InsertionGain = -2f, FileName = "u1.wav" } });
            ols.Scores.Add(new OLSServiceStandIn.StoredScore { ANI = "5559876", DNIS = "5551234", Score = new PesqScore { TimeStamp = Call.AddSeconds(40), MOS = -1f, InsertionGain = 0, FileName = "u2.wav" } });
            // The fixed address matches the client endpoint, which comes from configuration rather
            // than from any argument.
            ols.Start("http://127.0.0.1:18736/MuseDataService.svc/");
            return ols;
        }

        static T Wait<T>(ManualResetEventSlim done, Func<T> result)
        {
            Assert.True(done.Wait(20000));
            return result();
        }

        [Fact]
        public void ScoreCollectorMatchesOlsScoresToTheQueuedCycles()
        {
            var ols = StartOls();
            try
            {
                // Uses alias EU, which the test later expects to find on the service as
                // LastAudioServer.
                var collector = new ScoreCollector(Channel(2), "EU");
                var done = new ManualResetEventSlim();
                List<P862SummaryResultMessage> got = null;
                collector.GotUplinkScores += (s, e) => { got = e.ArgValue; done.Set(); };
                // Cycles 1 and 2 are queued at the same times as the two stored scores, so each
                // should get one match.
                collector.AddMessagesToGet(new MOSSummaryResultBaseMessage[] { Queued(2, 1, Call.AddSeconds(20)), Queued(2, 2, Call.AddSeconds(40)) });

                collector.DownloadScores();

                got = Wait(done, () => got);
                Assert.Equal(new uint[] { 1, 2 }, got.Select(m => m.CycleNumber));
                Assert.Equal(3.8f, got[0].Score);
                Assert.Equal(AudioClassification.Error, got[1].Classification);
                Assert.Equal("EU", ols.LastAudioServer);
            }
            finally
            {
                ols.Stop();
            }
        }

        [Fact]
        public void UplinkScoreCollectorAsksOneRangeAChannel()
        {
            var ols = StartOls();
            try
            {
                // Only channels 1 and 3 are given to this collector.
                var collector = new UplinkScoreCollector(new List<ChannelMetaData> { Channel(1), Channel(3) }, "EU");
                var done = new ManualResetEventSlim();
                List<P862SummaryResultMessage> got = null;
                collector.OnUplinkScores += (s, e) => { got = e.ArgValue; done.Set(); };
                collector.AddMessageToGet(Queued(3, 5, Call.AddSeconds(20)), false);
                // Channel 9 is not among the collector's channels, so only the channel 3 message
                // is expected back.
                collector.AddMessageToGet(Queued(9, 6, Call.AddSeconds(40)), false);

                collector.DownloadScores();

                var result = Assert.Single(Wait(done, () => got));
                Assert.Equal(3u, result.Header.ChannelIndex);
                Assert.Equal(5u, result.CycleNumber);
            }
            finally
            {
                ols.Stop();
            }
        }

        [Fact]
        public void UplinkScoreTrackerDownloadsFromTheScoreServiceAndTheNomadServer()
        {
            var service = new ScoreServiceStandIn();
            // One P863 score at +10 s with corrected MOS 4.0 and 3 dB attenuation; the tracker is
            // expected to report 4.0, not MOSLQO 4.1.
            service.P863Scores.Add(new P863UplinkScore { DNIS = "5551234", ANI = "5559876", TimeStampUTC = Call.AddSeconds(10), DegFile = "u.wav", MOSLQO = 4.1, MOSLQO_Corrected = 4.0, Attenuation_dB = 3 });
            service.Start(UplinkScoreServiceTests.FreePort());
            // The settings instance is fetched by reflection through its static Default property;
            // setting UplinkServiceHostname points the tracker at the local score service.
            var settings = (ApplicationSettingsBase)typeof(UplinkScoreTracker).Assembly.GetType("Welsaro.Components.OLSClient.Settings").GetProperty("Default").GetValue(null);
            settings["UplinkServiceHostname"] = service.HostName;
            var nomad = new NomadServerStandIn();
            nomad.Scores.Add(new NomadServerStandIn.StoredScore { NumberToDial = "5551234", NumberDialingFrom = "5559876", Score = new MosScore { RecordTime = Call.AddSeconds(10), MosValue = 0, Attenuation = 1, RecordedFileName = "n.wav" } });
            nomad.Start(UplinkScoreServiceTests.FreePort());
            // NomadServer.txt is later written by relative path, so the test switches to a fresh
            // temp directory and restores the old one in finally.
            string cwd = Directory.GetCurrentDirectory();
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            Directory.SetCurrentDirectory(dir);
            try
            {
                // Queued at +10.4 s, so matching the +10 s scores needs some leeway in time; a new
                // message is built for each of the three downloads.
                Func<P863SummaryResultMessage> queued = () => new P863SummaryResultMessage(new MessageHeader(1, Call.AddSeconds(10.4)), 4, Call.AddSeconds(10.4), AudioTransferDirection.Uplink, 0, 0, 0, "", AudioClassification.NA, 0);
                var tracker = new UplinkScoreTracker(1, "5551234", "5559876", "EU");

                tracker.AddMessageToGet(queued(), false);
                // DownloadScoresSync returns the matched messages directly instead of raising
                // SummaryMessages.
                var sync = (P863SummaryResultMessage)Assert.Single(tracker.DownloadScoresSync());
                Assert.Equal(4.0f, sync.Score);
                Assert.Equal(3f, sync.Attenuation);

                tracker.AddMessageToGet(queued(), false);
                var done = new ManualResetEventSlim();
                IEnumerable<MOSSummaryResultBaseMessage> got = null;
                tracker.SummaryMessages += (s, e) => { got = e.ArgValue; done.Set(); };
                tracker.DownloadScoresAsync();
                Assert.Equal(4u, Assert.Single(Wait(done, () => got)).CycleNumber);

                // Once NomadServer.txt names the Nomad server URL, DownloadScores is expected to
                // take the score from it: file n.wav and classification NA, even though MosValue
                // is 0.
                File.WriteAllText("NomadServer.txt", nomad.Url + "\r\n");
                var fromNomad = (P863SummaryResultMessage)Assert.Single(tracker.DownloadScores(new List<MOSSummaryResultBaseMessage> { queued() }));
                Assert.Equal("n.wav", fromNomad.FileName);
                Assert.Equal(AudioClassification.NA, fromNomad.Classification);
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
                service.Stop();
                nomad.Stop();
            }
        }
    }
}
