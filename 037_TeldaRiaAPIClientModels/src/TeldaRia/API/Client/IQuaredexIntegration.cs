/*
 * Declares the calls that read and set TeldaRia status by Quaredex scenario or by Quaredex test
 * device. Each call takes the Quaredex id first and the TeldaRia id last, and returns its body as
 * object.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Rest;
using TeldaRia.API.Client.Models;

namespace TeldaRia.API.Client
{
    /// <summary>
    /// Operations that tie the Quaredex scenario and device status to the status in TeldaRia.
    /// </summary>
    public partial interface IQuaredexIntegration
    {
        Task<HttpOperationResponse<object>> GetStatusByScenarioWithHttpMessagesAsync(int quaredexScenarioId, int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> GetStatusByTestDeviceWithHttpMessagesAsync(int quaredexTestDeviceId, int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// The set calls also pass the status as a plain int, between the Quaredex id and the
        /// TeldaRia id.
        /// </summary>
        Task<HttpOperationResponse<object>> SetStatusByScenarioWithHttpMessagesAsync(int quaredexScenarioId, int status, int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> SetStatusByTestDeviceWithHttpMessagesAsync(int quaredexTestDeviceId, int status, int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));
    }
}
