/*
 * Exercises the generated TeldaRia REST client against an in-process TeldaRiaApiServer whose Data
 * indexer is keyed by request path and holds the JSON each path returns. The constructor starts
 * the server, points the client at its BaseUri with a token, and seeds project 5 and quaredex test
 * 7. Dispose disposes the client and stops the server. The tests read the seeded data back through
 * the client and change it through update calls. They also inspect server.Requests to check the
 * headers and paths the client sent.
 */
using System;
using System.Linq;
using Microsoft.Rest;
using Newtonsoft.Json.Linq;
using Stubs;
using TeldaRia.API.Client;
using TeldaRia.API.Client.Models;
using Xunit;

namespace Welsaro.Tests.TeldaRiaApi
{
    public class TeldaRiaApiTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each Fact, so every test starts from a freshly
        /// seeded server and none sees another's changes to Data.
        /// </summary>
        private readonly TeldaRiaApiServer server = new TeldaRiaApiServer();
        private readonly TeldaRiaAPI client;

        public TeldaRiaApiTests()
        {
            server.Start();
            // TokenCredentials with only a token uses the Bearer scheme, which is why the first
            // test expects the header "Bearer token" on server.Requests[0].
            client = new TeldaRiaAPI(server.BaseUri, new TokenCredentials("token"));
            // Project 5 has two sessions, both in scenario 11, backed by tests 7 and 8; only test
            // 7 gets cycle data below.
            server.Data["project/5/sessions"] = JObject.FromObject(new SessionInfoResponse
            {
                Sessions = new[]
                {
                    new SessionInfo { SessionId = 1, ScenarioId = 11, QuaredexTestId = 7 },
                    new SessionInfo { SessionId = 2, ScenarioId = 11, QuaredexTestId = 8 }
                }
            });
            // Progress starts at 0 of 20 reviewed, so the refresh in the first test can be seen
            // moving ReviewedCount to 1.
            server.Data["project/5/progress"] = JArray.FromObject(new[] { new ProjectOverview { ProjectId = 5, ScenarioId = 11, ReviewedCount = 0, RequiredSamples = 20 } });
            // Three CP cycles: cycle 1 on channels 1 and 2, and cycle 2 on channel 1, so excluding
            // Id 1 across channels should also hit Id 2 but not Id 3.
            server.Data["quaredextest/7/cpcycle"] = JObject.FromObject(new CPCycleResponse
            {
                CpCycles = new[] { new CPCycle { Id = 1, CycleNumber = 1, Channel = 1 }, new CPCycle { Id = 2, CycleNumber = 1, Channel = 2 }, new CPCycle { Id = 3, CycleNumber = 2, Channel = 1 } }
            });
            server.Data["quaredextest/7/vqcycle"] = JObject.FromObject(new VQCycleResponse { VqCycles = new[] { new VQCycleData { Id = 4, CycleNumber = 1, MosScore = 3.9 } } });
            server.Data["quaredextest/7/delaycycle"] = JObject.FromObject(new DelayCycleResponse { DelayCycles = new[] { new DelayCycleData { Id = 6, CycleNumber = 1, DelayMS = 212 } } });
        }

        public void Dispose()
        {
            client.Dispose();
            server.Stop();
        }

        [Fact]
        public void ProgressAndSessionsOfAProjectAndReviewsRefreshTheProgress()
        {
            // GetProjectProgress yields the list directly, while GetSessions has to be cast to
            // SessionInfoResponse before its sessions can be read.
            Assert.Equal(20, client.Project.GetProjectProgress(5).Single().RequiredSamples);
            Assert.Equal(new int?[] { 7, 8 }, ((SessionInfoResponse)client.Project.GetSessions(5)).Sessions.Select(s => s.QuaredexTestId));

            // Marking test 8 reviewed and then refreshing scenario review for project 5 is
            // expected to raise ReviewedCount from 0 to 1.
            client.QuaredexTest.UpdateTestReviewed(8);
            var progress = (System.Collections.Generic.IList<ProjectOverview>)client.Project.RefreshScenarioReviewed(5);
            Assert.Equal(1, progress.Single().ReviewedCount);
            Assert.Equal("Bearer token", server.Requests[0].Authorization);
            // Test 9 was never seeded, so the server answers with an error status and the client
            // raises HttpOperationException.
            Assert.Throws<HttpOperationException>(() => client.QuaredexTest.UpdateTestReviewed(9));
        }

        [Fact]
        public void DeletingAProjectRemovesItsDataAndAnUnknownProjectIsNotFound()
        {
            // Deletion returns true and is expected to drop the project's seeded paths, so
            // GetSessions(5) then fails; project 6 was never seeded, so deleting it fails too.
            Assert.Equal(true, client.Project.DeleteProject(5));

            Assert.Throws<HttpOperationException>(() => client.Project.GetSessions(5));
            Assert.Throws<HttpOperationException>(() => client.Project.DeleteProject(6));
        }

        [Fact]
        public void CpVqAndDelayResultsOfATest()
        {
            Assert.Equal(3, ((CPCycleResponse)client.QuaredexTest.GetCPCycleAll(7)).CpCycles.Count);
            Assert.Equal(3.9, ((VQCycleResponse)client.QuaredexTest.GetVQCycleAll(7)).VqCycles.Single().MosScore);
            Assert.Equal(212, ((DelayCycleResponse)client.QuaredexTest.GetDelayCycleAll(7)).DelayCycles.Single().DelayMS);
        }

        [Fact]
        public void ExcludedCyclesAreCountedAndAppliedAcrossChannels()
        {
            // Excluding row Id 1 with ApplyAcrossChannels set also excludes Id 2, which has the
            // same CycleNumber 1 on channel 2; Id 3 (cycle 2) stays active, giving 2 deleted and 1
            // active.
            var cp = (StatusSummary)client.Project.UpdateCPCycles(5, new CPCycleUpdateRequest { ProjectId = 5, ApplyAcrossChannels = true, RowChanges = new[] { new CpCycleRowChange { Id = 1, IsExcluded = true } } });
            Assert.Equal(2, cp.DeletedCpDataCount);
            Assert.Equal(1, cp.ActiveCpDataCount);
            // Rows never touched keep IsExcluded null rather than false, hence the bool? array.
            Assert.Equal(new bool?[] { true, true, null }, ((CPCycleResponse)client.QuaredexTest.GetCPCycleAll(7)).CpCycles.Select(c => c.IsExcluded));

            // The VQ and delay requests carry only RowChanges; the row Id alone selects the cycle
            // of test 7.
            var vq = (StatusSummary)client.Project.UpdateVqCycles(5, new VQCycleUpdateRequest { RowChanges = new[] { new VqCycleRowChange { Id = 4, IsExcluded = true } } });
            Assert.Equal(1, vq.DeletedVoiceDataCount);
            client.Project.UpdateDelayCycles(5, new DelayCycleUpdateRequest { RowChanges = new[] { new DelayCycleRowChange { Id = 6, IsExcluded = true } } });
            Assert.True(((DelayCycleResponse)client.QuaredexTest.GetDelayCycleAll(7)).DelayCycles.Single().IsExcluded);
        }

        [Fact]
        public void StatusSyncKeepsTheStatusPerScenarioAndTestDevice()
        {
            // Arguments are (scenario or device id, status, project id), as the expected path
            // quaredexintegration/5/scenario/11/status/2 shows.
            client.QuaredexIntegration.SetStatusByScenario(11, 2, 5);
            client.QuaredexIntegration.SetStatusByTestDevice(30, 3, 5);

            // Statuses come back as long values, hence 2L and 3L.
            Assert.Equal(2L, client.QuaredexIntegration.GetStatusByScenario(11, 5));
            Assert.Equal(3L, client.QuaredexIntegration.GetStatusByTestDevice(30, 5));
            Assert.Equal("quaredexintegration/5/scenario/11/status/2", server.Requests[0].Path);
        }
    }
}
