/*
 * Wraps the Quaredex integration endpoints, which read or set a status keyed by a scenario or a
 * test device within the entity given by id. Every method builds its route from escaped ints and
 * passes no body and no body type, so a non-empty reply comes back as a generic JSON token behind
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
    /// Each operation sends one request through TeldaRiaAPI.SendAsync.
    /// </summary>
    public partial class QuaredexIntegration : IServiceOperations<TeldaRiaAPI>, IQuaredexIntegration
    {
        public QuaredexIntegration(TeldaRiaAPI client)
        {
            Client = client;
        }

        public TeldaRiaAPI Client { get; private set; }

        public Task<HttpOperationResponse<object>> GetStatusByScenarioWithHttpMessagesAsync(int quaredexScenarioId, int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The route puts id first even though it is the last parameter: for id 3 and scenario
            // 12 the route is api/quaredexintegration/3/scenario/12/status.
            return Client.SendAsync<object>("GET", "api/quaredexintegration/" + Client.Path(id) + "/scenario/" + Client.Path(quaredexScenarioId) + "/status", null, customHeaders, cancellationToken);
        }

        public Task<HttpOperationResponse<object>> GetStatusByTestDeviceWithHttpMessagesAsync(int quaredexTestDeviceId, int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Client.SendAsync<object>("GET", "api/quaredexintegration/" + Client.Path(id) + "/testdevice/" + Client.Path(quaredexTestDeviceId) + "/status", null, customHeaders, cancellationToken);
        }

        public Task<HttpOperationResponse<object>> SetStatusByScenarioWithHttpMessagesAsync(int quaredexScenarioId, int status, int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The new status goes into the route as a plain int segment rather than in a body, so
            // for status 2 the route ends in /status/2.
            return Client.SendAsync<object>("PUT", "api/quaredexintegration/" + Client.Path(id) + "/scenario/" + Client.Path(quaredexScenarioId) + "/status/" + Client.Path(status), null, customHeaders, cancellationToken);
        }

        public Task<HttpOperationResponse<object>> SetStatusByTestDeviceWithHttpMessagesAsync(int quaredexTestDeviceId, int status, int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Client.SendAsync<object>("PUT", "api/quaredexintegration/" + Client.Path(id) + "/testdevice/" + Client.Path(quaredexTestDeviceId) + "/status/" + Client.Path(status), null, customHeaders, cancellationToken);
        }
    }
}
