/*
 * Wraps the read endpoints for one Quaredex test's CP, VQ and delay results, plus one call that
 * marks the test as reviewed. Each method appends a fixed segment to api/quaredextest/{id} and
 * hands off to Client.SendAsync. Most methods pass a response type, so Body holds that type behind
 * object and must be cast. The methods keep no state of their own.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Rest;
using TeldaRia.API.Client.Models;

namespace TeldaRia.API.Client
{
    /// <summary>
    /// Operations on the CP, VQ and delay results of one Quaredex test.
    /// Each operation sends one request through TeldaRiaAPI.SendAsync.
    /// </summary>
    public partial class QuaredexTest : IServiceOperations<TeldaRiaAPI>, IQuaredexTest
    {
        public QuaredexTest(TeldaRiaAPI client)
        {
            Client = client;
        }

        public TeldaRiaAPI Client { get; private set; }

        public Task<HttpOperationResponse<object>> GetCPSummaryAllWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Although the name says all, only the id goes into the route; the reply is read as
            // SummaryAllRequestCpSummary.
            return Client.SendAsync<object>("GET", "api/quaredextest/" + Client.Path(id) + "/cpsummary", null, customHeaders, cancellationToken, typeof(SummaryAllRequestCpSummary));
        }

        public Task<HttpOperationResponse<object>> GetCPCycleAllWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The reply is read as CPCycleResponse; an empty reply body leaves Body null rather
            // than throwing.
            return Client.SendAsync<object>("GET", "api/quaredextest/" + Client.Path(id) + "/cpcycle", null, customHeaders, cancellationToken, typeof(CPCycleResponse));
        }

        public Task<HttpOperationResponse<object>> GetCPChannelAccessAllWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Client.SendAsync<object>("GET", "api/quaredextest/" + Client.Path(id) + "/cpchannelaccess", null, customHeaders, cancellationToken, typeof(CPChannelAccessResponse));
        }

        /// <summary>
        /// Unlike its neighbours, this method awaits the call and returns the non-generic
        /// HttpOperationResponse, so callers see only the request and response messages, not a
        /// typed body.
        /// </summary>
        public async Task<HttpOperationResponse> GetCPChannelDurationAllWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The body is still parsed as a generic JSON token before it is hidden, so malformed
            // JSON still raises SerializationException here.
            return await Client.SendAsync<object>("GET", "api/quaredextest/" + Client.Path(id) + "/cpchannelduration", null, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public Task<HttpOperationResponse<object>> GetCPChannelRttmAllWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The reply is read as CPChannelByRttmResponse.
            return Client.SendAsync<object>("GET", "api/quaredextest/" + Client.Path(id) + "/cpchannelrttm", null, customHeaders, cancellationToken, typeof(CPChannelByRttmResponse));
        }

        public Task<HttpOperationResponse<object>> GetVqSummaryAllWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The VQ reads mirror the CP ones, each with its own response type.
            return Client.SendAsync<object>("GET", "api/quaredextest/" + Client.Path(id) + "/vqsummary", null, customHeaders, cancellationToken, typeof(SummaryAllRequestVqSummary));
        }

        public Task<HttpOperationResponse<object>> GetVQCycleAllWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Client.SendAsync<object>("GET", "api/quaredextest/" + Client.Path(id) + "/vqcycle", null, customHeaders, cancellationToken, typeof(VQCycleResponse));
        }

        public Task<HttpOperationResponse<object>> GetVqMosUplinkAllWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The uplink and downlink MOS reads differ only in their route segment and response
            // type.
            return Client.SendAsync<object>("GET", "api/quaredextest/" + Client.Path(id) + "/vqmosuplink", null, customHeaders, cancellationToken, typeof(VQChannelMosUplinkResponse));
        }

        public Task<HttpOperationResponse<object>> GetVqMosDownlinkAllWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Client.SendAsync<object>("GET", "api/quaredextest/" + Client.Path(id) + "/vqmosdownlink", null, customHeaders, cancellationToken, typeof(VQChannelMosDownlinkResponse));
        }

        public Task<HttpOperationResponse<object>> GetDelayCycleAllWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The reply is read as DelayCycleResponse.
            return Client.SendAsync<object>("GET", "api/quaredextest/" + Client.Path(id) + "/delaycycle", null, customHeaders, cancellationToken, typeof(DelayCycleResponse));
        }

        public Task<HttpOperationResponse<object>> UpdateTestReviewedWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A PUT with no body: the route alone marks the test reviewed, and any reply is parsed
            // loosely.
            return Client.SendAsync<object>("PUT", "api/quaredextest/" + Client.Path(id) + "/reviewed", null, customHeaders, cancellationToken);
        }
    }
}
