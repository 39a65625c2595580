/*
 * Declares the device-model operations that Device implements and that IQuaredexBaseApi exposes
 * through its Device property; each returns a task of HttpOperationResponse and takes optional
 * per-call headers and a cancellation token.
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
    /// </summary>
    public partial interface IDevice
    {
        /// <summary>
        /// Five of the six operations declare an object result, so callers must convert the Body
        /// themselves; only the attribute listing is typed.
        /// </summary>
        Task<HttpOperationResponse<object>> FindWithHttpMessagesAsync(DeviceModelFindRequest findRequest, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> GetDeviceModelWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> UpdateDeviceModelWithHttpMessagesAsync(int id, DeviceUpdateRequest updateRequest, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Deleting a device model takes no ConfirmOption, unlike the project and user deletes.
        /// </summary>
        Task<HttpOperationResponse<object>> DeleteDeviceModelWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> AddDeviceModelWithHttpMessagesAsync(DeviceModelAddRequest addDeviceModel, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<DeviceAttributeList>>> GetAvailableDeviceAttributesWithHttpMessagesAsync(Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));
    }
}
