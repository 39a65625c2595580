/*
 * Declares the result queries for one test, selected by its id: CP summaries, cycles and channel
 * figures; VQ summaries, cycles and uplink and downlink MOS; and delay cycles. A final call
 * updates the test's reviewed state. Each method returns a task for the HTTP response.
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
    /// </summary>
    public partial interface IQuaredexTest
    {
        /// <summary>
        /// Returns the body as object, so callers must cast or convert it themselves.
        /// </summary>
        Task<HttpOperationResponse<object>> GetCPSummaryAllWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> GetCPCycleAllWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> GetCPChannelAccessAllWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Unlike the other calls, this one returns an HttpOperationResponse with no typed body, so
        /// only the response itself is available.
        /// </summary>
        Task<HttpOperationResponse> GetCPChannelDurationAllWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> GetCPChannelRttmAllWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> GetVqSummaryAllWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> GetVQCycleAllWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// The uplink and downlink MOS queries are separate calls with the same signature.
        /// </summary>
        Task<HttpOperationResponse<object>> GetVqMosUplinkAllWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> GetVqMosDownlinkAllWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> GetDelayCycleAllWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Takes only the test id and sends no request body.
        /// </summary>
        Task<HttpOperationResponse<object>> UpdateTestReviewedWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));
    }
}
