/*
 * Tests UplinkScoreCollector.GetScores against a local score service seeded with two P862 scores
 * and one P863 score for one number pair. Config covers five minutes from Call, so the P862 score
 * two hours later falls outside and each query returns a single row. The type argument picks
 * summary or detail and P862 or P863. The tests also expect empty lists for an unreachable host
 * and for a range whose end precedes its start.
 */
using System;
using System.Net;
using System.Net.Sockets;
using UplinkScoreService.Client;
using UplinkScoreService.Data;
using UplinkScoreService.StandIn;
using Xunit;

namespace Welsaro.Tests.UplinkScores
{
    public class UplinkScoreServiceTests : IDisposable
    {
        /// <summary>
        /// Fixed UTC call start that both test classes use to place score timestamps.
        /// </summary>
        internal static readonly DateTime Call = new DateTime(2026, 3, 4, 10, 0, 0, DateTimeKind.Utc);
        readonly ScoreServiceStandIn _server = new ScoreServiceStandIn();

        /// <summary>
        /// Binding to port 0 lets the OS choose a free port, which is read back and released for a
        /// server to use.
        /// </summary>
        internal static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public UplinkScoreServiceTests()
        {
            _server.P862Scores.Add(new UplinkScore
            {
                DNIS = "5551234", ANI = "5559876", TimeStamp = Call.AddSeconds(30), FileName = "up1.wav",
                InsertionGain = -3.14159, PESQ_P862 = 3.5, RawPESQ_P862 = 3.2, AsymDisturbance = 1, DegDASL = 2, DegDC = 0,
                DegNoiseLevel = -60, DegRMS = 1, DegSpeechActivity = 50, MappedScore = 3.4, MaxDelay = 120, MeanDelay = 100,
                MinDelay = 80, Model = 1, NoiseGain = 0, PESQ = 3.5, PESQ_Ie = 10, PESQ_LQ = 3.3, RefASL = 2, RefDC = 0,
                RefNoiseLevel = -70, RefRMS = 1, RefSpeechActivity = 50, SampleRate = 8000, StdDevDelay = 5, SymDisturbance = 1
            });
            // Two hours after Call lies outside the five-minute window built by Config, so this
            // row must not appear in any result.
            _server.P862Scores.Add(new UplinkScore { DNIS = "5551234", ANI = "5559876", TimeStamp = Call.AddHours(2), InsertionGain = 0, PESQ_P862 = 1, RawPESQ_P862 = 1 });
            _server.P863Scores.Add(new P863UplinkScore
            {
                DNIS = "5551234", ANI = "5559876", TimeStampUTC = Call.AddSeconds(40), DegFile = "up2.wav",
                MOSLQO = 4.12345, MOSLQO_Corrected = 4.2, Attenuation_dB = 6.5, AvgDelay_ms = 110, ResamplingApplied = 1, Mode = 2, SampleRate_Hz = 48000
            });
            _server.Start(FreePort());
        }

        public void Dispose() { _server.Stop(); }

        UplinkScoreCollectionConfig Config(UplinkScoreSpec spec, string host)
        {
            return new UplinkScoreCollectionConfig(spec)
            {
                AudioServerAlias = "EU", UplinkHostName = host, DNIS = "5551234", ANI = "5559876",
                StartTimeUTC = Call, EndTimeUTC = Call.AddMinutes(5)
            };
        }

        [Fact]
        public void GetScoresReadsSummaryAndDetailOfBothAlgorithmsInTheCallsRange()
        {
            var p862 = UplinkScoreCollector.GetScores<SummaryP862Score>(Config(UplinkScoreSpec.SUMMARY, _server.HostName));
            Assert.Single(p862);
            // Values come back rounded to three decimals: -3.14159 becomes -3.142, and likewise
            // 4.12345 becomes 4.123 below.
            Assert.Equal(-3.142f, p862[0].InsertionGain);
            Assert.Equal("up1.wav", p862[0].FileName);

            var p862Detail = UplinkScoreCollector.GetScores<DetailP862Score>(Config(UplinkScoreSpec.DETAILED, _server.HostName));
            Assert.Equal(100f, Assert.Single(p862Detail).MeanDelay);

            var p863 = UplinkScoreCollector.GetScores<SummaryP863Score>(Config(UplinkScoreSpec.SUMMARY, _server.HostName));
            Assert.Equal(4.123, Assert.Single(p863).MOSLQO);

            var p863Detail = UplinkScoreCollector.GetScores<DetailP863Score>(Config(UplinkScoreSpec.DETAILED, _server.HostName));
            Assert.Equal(48000, Assert.Single(p863Detail).SampleRate_Hz);
        }

        [Fact]
        public void AServerThatIsDownOrABadConfigGivesAnEmptyList()
        {
            // A freshly freed port has nothing listening, so the request fails and GetScores
            // returns an empty list rather than throwing.
            Assert.Empty(UplinkScoreCollector.GetScores<SummaryP862Score>(Config(UplinkScoreSpec.SUMMARY, "127.0.0.1:" + FreePort())));

            var reversed = Config(UplinkScoreSpec.SUMMARY, _server.HostName);
            // Ending one minute before the start makes the time range invalid.
            reversed.EndTimeUTC = Call.AddMinutes(-1);
            Assert.Empty(UplinkScoreCollector.GetScores<SummaryP862Score>(reversed));
        }
    }
}
