/*
 * Wraps each device-model endpoint in one method that forwards to the shared client's SendAsync
 * with a fixed HTTP verb, a relative path, an optional body, the caller's headers and cancellation
 * token. Paths for one model append Client.Path(id) to "api/device/". Bodies go out without
 * validation here, and most calls declare object as their result, naming the expected model only
 * through a trailing Type argument.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Rest;
using Quaredex.Api.Client.Models;

namespace Quaredex.Api.Client
{
    /// <summary>
    /// Operations on device models and their attributes.
    /// Each operation sends one request through QuaredexBaseApi.SendAsync.
    /// </summary>
    public partial class Device : IServiceOperations<QuaredexBaseApi>, IDevice
    {
        public Device(QuaredexBaseApi client)
        {
            Client = client;
        }

        /// <summary>
        /// Set once by the constructor; the private setter keeps every operation of this instance
        /// on the same client.
        /// </summary>
        public QuaredexBaseApi Client { get; private set; }

        /// <summary>
        /// Search is a POST with the criteria as its body; no Type argument follows, so no reply
        /// model is named.
        /// </summary>
        public Task<HttpOperationResponse<object>> FindWithHttpMessagesAsync(DeviceModelFindRequest findRequest, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Client.SendAsync<object>("POST", "api/device/search", findRequest, customHeaders, cancellationToken);
        }

        public Task<HttpOperationResponse<object>> GetDeviceModelWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The single-model GET, the PUT and the add POST each name DeviceModelSummary as the
            // reply model even though their declared result is object.
            return Client.SendAsync<object>("GET", "api/device/" + Client.Path(id), null, customHeaders, cancellationToken, typeof(DeviceModelSummary));
        }

        public Task<HttpOperationResponse<object>> UpdateDeviceModelWithHttpMessagesAsync(int id, DeviceUpdateRequest updateRequest, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Client.SendAsync<object>("PUT", "api/device/" + Client.Path(id), updateRequest, customHeaders, cancellationToken, typeof(DeviceModelSummary));
        }

        public Task<HttpOperationResponse<object>> DeleteDeviceModelWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Delete passes a null body and no Type argument, unlike the other single-model calls.
            return Client.SendAsync<object>("DELETE", "api/device/" + Client.Path(id), null, customHeaders, cancellationToken);
        }

        public Task<HttpOperationResponse<object>> AddDeviceModelWithHttpMessagesAsync(DeviceModelAddRequest addDeviceModel, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Client.SendAsync<object>("POST", "api/device", addDeviceModel, customHeaders, cancellationToken, typeof(DeviceModelSummary));
        }

        public Task<HttpOperationResponse<IList<DeviceAttributeList>>> GetAvailableDeviceAttributesWithHttpMessagesAsync(Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The only call here whose result is typed in the signature, as a list of
            // DeviceAttributeList, so no Type argument is passed.
            return Client.SendAsync<IList<DeviceAttributeList>>("GET", "api/device/attributes", null, customHeaders, cancellationToken);
        }
    }
}
