using Microsoft.Rest;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Quaredex.Api.Client;
using Quaredex.Api.Client.Models;

namespace Quaredex.Api.Client
{
    /// <summary>
    /// Extension methods for Device.
    /// </summary>
    public static class DeviceExtensions
    {
            /// <summary>
            /// Find a device model
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='findRequest'>
            /// Paged search request in the format: {PaginatedRequest}
            /// </param>
            public static object Find(this IDevice operations, DeviceModelFindRequest findRequest)
            {
                // Runs the async call on a thread-pool task and blocks on it, so the continuations
                // never try to resume on the caller's synchronization context; blocking directly
                // on FindAsync from a UI or ASP.NET thread could deadlock. The operations object
                // is passed as task state rather than captured by the lambda.
                return Task.Factory.StartNew(s => ((IDevice)s).FindAsync(findRequest), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Find a device model
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='findRequest'>
            /// Paged search request in the format: {PaginatedRequest}
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<object> FindAsync(this IDevice operations, DeviceModelFindRequest findRequest, CancellationToken cancellationToken = default(CancellationToken))
            {
                // ConfigureAwait(false) keeps the continuation off the caller's context, which the
                // blocking wrappers rely on to avoid deadlock. No custom headers are sent, hence
                // the null.
                using (var _result = await operations.FindWithHttpMessagesAsync(findRequest, null, cancellationToken).ConfigureAwait(false))
                {
                    // Only the deserialized body leaves this method; the response wrapper, with
                    // its status and headers, is disposed when the using block ends. The body is
                    // returned as object because its shape can differ by response.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Get the device by id
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// Id of the device to get
            /// </param>
            public static object GetDeviceModel(this IDevice operations, int id)
            {
                // Same blocking pattern as Find: Unwrap turns the outer Task<Task<object>> into
                // the inner task, and GetAwaiter().GetResult() rethrows the original exception
                // rather than an AggregateException.
                return Task.Factory.StartNew(s => ((IDevice)s).GetDeviceModelAsync(id), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Get the device by id
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// Id of the device to get
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<object> GetDeviceModelAsync(this IDevice operations, int id, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The id goes through unchanged; any range check or not-found handling happens in
                // GetDeviceModelWithHttpMessagesAsync or on the service.
                using (var _result = await operations.GetDeviceModelWithHttpMessagesAsync(id, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is read before the response wrapper is disposed, so callers never
                    // see a disposed message.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Update an existing device model
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// Id of the device to update
            /// </param>
            /// <param name='updateRequest'>
            /// Device model update in JSON format
            /// </param>
            public static object UpdateDeviceModel(this IDevice operations, int id, DeviceUpdateRequest updateRequest)
            {
                // No cancellation token reaches the request here; once started, a blocking update
                // always runs until the service answers or the call fails.
                return Task.Factory.StartNew(s => ((IDevice)s).UpdateDeviceModelAsync(id, updateRequest), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Update an existing device model
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// Id of the device to update
            /// </param>
            /// <param name='updateRequest'>
            /// Device model update in JSON format
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<object> UpdateDeviceModelAsync(this IDevice operations, int id, DeviceUpdateRequest updateRequest, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Both the id and the update request are forwarded as given; the id selects the
                // target and the request carries the new values.
                using (var _result = await operations.UpdateDeviceModelWithHttpMessagesAsync(id, updateRequest, null, cancellationToken).ConfigureAwait(false))
                {
                    // Callers get only the body, so a status code cannot be checked at this level.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Delete an existing device model
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// Id of the device to delete
            /// </param>
            public static object DeleteDeviceModel(this IDevice operations, int id)
            {
                // Blocks the calling thread until the delete finishes, and propagates any
                // exception from the request unwrapped.
                return Task.Factory.StartNew(s => ((IDevice)s).DeleteDeviceModelAsync(id), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Delete an existing device model
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// Id of the device to delete
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<object> DeleteDeviceModelAsync(this IDevice operations, int id, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Forwards the id with no custom headers; cancelling the token stops the request
                // before it completes.
                using (var _result = await operations.DeleteDeviceModelWithHttpMessagesAsync(id, null, cancellationToken).ConfigureAwait(false))
                {
                    // The returned body may be null when the service sends no content back.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Add a new device model
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='addDeviceModel'>
            /// Device model to add to the repo in JSON format
            /// </param>
            public static object AddDeviceModel(this IDevice operations, DeviceModelAddRequest addDeviceModel)
            {
                // Same pool-thread pattern as the other blocking wrappers, so it is safe to call
                // from a thread with a synchronization context.
                return Task.Factory.StartNew(s => ((IDevice)s).AddDeviceModelAsync(addDeviceModel), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Add a new device model
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='addDeviceModel'>
            /// Device model to add to the repo in JSON format
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<object> AddDeviceModelAsync(this IDevice operations, DeviceModelAddRequest addDeviceModel, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The add request is passed straight through; validation of its fields, if any,
                // happens in AddDeviceModelWithHttpMessagesAsync.
                using (var _result = await operations.AddDeviceModelWithHttpMessagesAsync(addDeviceModel, null, cancellationToken).ConfigureAwait(false))
                {
                    // Returns whatever the service sent back for the new model as an untyped
                    // object.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Get a list of available device attributes
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static IList<DeviceAttributeList> GetAvailableDeviceAttributes(this IDevice operations)
            {
                // Unlike the other blocking wrappers, this one returns a typed list, because
                // GetAvailableDeviceAttributesAsync is typed.
                return Task.Factory.StartNew(s => ((IDevice)s).GetAvailableDeviceAttributesAsync(), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Get a list of available device attributes
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<IList<DeviceAttributeList>> GetAvailableDeviceAttributesAsync(this IDevice operations, CancellationToken cancellationToken = default(CancellationToken))
            {
                // This call takes no arguments besides the null header set and the token.
                using (var _result = await operations.GetAvailableDeviceAttributesWithHttpMessagesAsync(null, cancellationToken).ConfigureAwait(false))
                {
                    // Returns the list as deserialized; it is not copied, and it may be null or
                    // empty depending on the response.
                    return _result.Body;
                }
            }

    }
}
