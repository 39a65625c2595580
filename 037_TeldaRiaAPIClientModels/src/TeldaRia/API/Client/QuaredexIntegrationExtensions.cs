using Microsoft.Rest;
using Newtonsoft.Json.Linq;
using TeldaRia.API.Client;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace TeldaRia.API.Client
{
    /// <summary>
    /// Extension methods for QuaredexIntegration.
    /// </summary>
    public static class QuaredexIntegrationExtensions
    {
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <summary>
        /// Status of the scenario as seen by Quaredex
        /// </summary>
        public static object GetStatusByScenario(this IQuaredexIntegration operations, int quaredexScenarioId, int id)
        {
            // Runs the async call on the default thread-pool scheduler, so its continuations never
            // try to resume on the caller's synchronization context. Blocking on that context
            // directly could deadlock under a UI or classic ASP.NET context. Unwrap turns the
            // returned Task<Task<object>> into the inner call's task. GetAwaiter().GetResult()
            // rethrows the original exception rather than wrapping it in an AggregateException.
            return Task.Factory.StartNew(s => ((IQuaredexIntegration)s).GetStatusByScenarioAsync(quaredexScenarioId, id), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        /// <summary>
        /// Status of the scenario as seen by Quaredex
        /// </summary>
        public static async Task<object> GetStatusByScenarioAsync(this IQuaredexIntegration operations, int quaredexScenarioId, int id, CancellationToken cancellationToken = default(CancellationToken))
        {
            // ConfigureAwait(false) keeps the continuation off the caller's context, which the
            // blocking wrapper depends on. Passing null sends no custom headers. The cancellation
            // token is handed to the HTTP operation.
            using (var _result = await operations.GetStatusByScenarioWithHttpMessagesAsync(quaredexScenarioId, id, null, cancellationToken).ConfigureAwait(false))
            {
                // The body is returned inside the using block, so the response wrapper is disposed
                // once the method leaves it. Only the deserialized body escapes to the caller, not
                // the HTTP request or response.
                return _result.Body;
            }
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <summary>
        /// Status of the device as seen by Quaredex
        /// </summary>
        public static object GetStatusByTestDevice(this IQuaredexIntegration operations, int quaredexTestDeviceId, int id)
        {
            // Same pattern as the scenario lookup: run on the default scheduler, unwrap the nested
            // task, and block without wrapping exceptions. This overload cannot be cancelled
            // because CancellationToken.None is used.
            return Task.Factory.StartNew(s => ((IQuaredexIntegration)s).GetStatusByTestDeviceAsync(quaredexTestDeviceId, id), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        /// <summary>
        /// Status of the device as seen by Quaredex
        /// </summary>
        public static async Task<object> GetStatusByTestDeviceAsync(this IQuaredexIntegration operations, int quaredexTestDeviceId, int id, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A device id and an id are both sent. Their order here must match the operation's
            // signature, since both are ints and a swap would still compile.
            using (var _result = await operations.GetStatusByTestDeviceWithHttpMessagesAsync(quaredexTestDeviceId, id, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <summary>
        /// Saves and ties the Quaredex status to the scenario status in TeldaRia
        /// </summary>
        public static object SetStatusByScenario(this IQuaredexIntegration operations, int quaredexScenarioId, int status, int id)
        {
            // The blocking form of the save. An exception from the HTTP call surfaces here
            // unwrapped, and there is no token, so the caller waits until the request completes or
            // fails.
            return Task.Factory.StartNew(s => ((IQuaredexIntegration)s).SetStatusByScenarioAsync(quaredexScenarioId, status, id), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        /// <summary>
        /// Saves and ties the Quaredex status to the scenario status in TeldaRia
        /// </summary>
        public static async Task<object> SetStatusByScenarioAsync(this IQuaredexIntegration operations, int quaredexScenarioId, int status, int id, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The three int arguments (quaredexScenarioId, status, id) are positional and of the
            // same type. Reordering them would compile but send wrong values.
            using (var _result = await operations.SetStatusByScenarioWithHttpMessagesAsync(quaredexScenarioId, status, id, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <summary>
        /// Saves and ties the Quaredex status to the device status in teldaria
        /// </summary>
        public static object SetStatusByTestDevice(this IQuaredexIntegration operations, int quaredexTestDeviceId, int status, int id)
        {
            // Same blocking pattern and uncancellable behavior as the other synchronous wrappers.
            return Task.Factory.StartNew(s => ((IQuaredexIntegration)s).SetStatusByTestDeviceAsync(quaredexTestDeviceId, status, id), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        /// <summary>
        /// Saves and ties the Quaredex status to the device status in teldaria
        /// </summary>
        public static async Task<object> SetStatusByTestDeviceAsync(this IQuaredexIntegration operations, int quaredexTestDeviceId, int status, int id, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Argument order quaredexTestDeviceId, status, id must line up with the operation,
            // since the compiler cannot catch a swap.
            using (var _result = await operations.SetStatusByTestDeviceWithHttpMessagesAsync(quaredexTestDeviceId, status, id, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

    }
}
