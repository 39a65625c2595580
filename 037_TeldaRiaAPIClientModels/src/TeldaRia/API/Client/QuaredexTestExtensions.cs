using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Rest;
using Models = TeldaRia.API.Client.Models;

namespace TeldaRia.API.Client
{
    /// <summary>
    /// Extension methods for QuaredexTest.
    /// </summary>
    public static partial class QuaredexTestExtensions
    {
            /// <summary>
            /// Get credit limit summary - All
            ///
            /// Operation Type: Queries DB
            ///
            /// This will retrieve Credit Limit summary data with all the details like Threshold,
            /// CreditLimit, Daily Usage and   CPChannelAccessResponse
            /// </summary>
            /// <remarks>
            /// retrieves CPChannelAccessResponse
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// Required. umetric test id
            /// </param>
            public static object GetCPSummaryAll(this IQuaredexTest operations, int id)
            {
                // Runs the async call on the default thread pool scheduler rather than awaiting on
                // the caller's context, so a blocking wait from a UI or ASP.NET synchronization
                // context does not deadlock. Unwrap turns the Task of Task into the inner task,
                // and GetAwaiter().GetResult() rethrows the original exception instead of wrapping
                // it in an AggregateException.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((IQuaredexTest)s).GetCPSummaryAllAsync(id), operations, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskCreationOptions.None, System.Threading.Tasks.TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Get credit limit summary - All
            ///
            /// Operation Type: Queries DB
            ///
            /// This will retrieve Credit Limit summary data with all the details like Threshold,
            /// CreditLimit, Daily Usage and   CPChannelAccessResponse
            /// </summary>
            /// <remarks>
            /// retrieves CPChannelAccessResponse
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// Required. umetric test id
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<object> GetCPSummaryAllAsync(this IQuaredexTest operations, int id, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // Passing null for custom headers sends only the client's default headers. The
                // using block disposes the HTTP response wrapper once the body has been read, so
                // the returned body must not depend on the response stream staying open.
                using (var _result = await operations.GetCPSummaryAllWithHttpMessagesAsync(id, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is typed as object because the operation can return different
                    // shapes; callers must cast or inspect it, and it can be null when the service
                    // sends no content.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Get credit limit summary - All
            ///
            /// Operation Type: Queries DB
            ///
            /// This will retrieve Credit Limit summary data with all the details like Threshold,
            /// CreditLimit, Daily Usage and   CPCycleAllResponse
            /// </summary>
            /// <remarks>
            /// retrieves CPCycleAllResponse
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// Required. umetric test id
            /// </param>
            public static object GetCPCycleAll(this IQuaredexTest operations, int id)
            {
                // Same blocking pattern as the other synchronous wrappers: the work runs on the
                // thread pool so a captured synchronization context cannot deadlock the wait, and
                // exceptions surface unwrapped.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((IQuaredexTest)s).GetCPCycleAllAsync(id), operations, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskCreationOptions.None, System.Threading.Tasks.TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Get credit limit summary - All
            ///
            /// Operation Type: Queries DB
            ///
            /// This will retrieve Credit Limit summary data with all the details like Threshold,
            /// CreditLimit, Daily Usage and   CPCycleAllResponse
            /// </summary>
            /// <remarks>
            /// retrieves CPCycleAllResponse
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// Required. umetric test id
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<object> GetCPCycleAllAsync(this IQuaredexTest operations, int id, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // The response wrapper is disposed on leaving the using block, including when the
                // call throws, so the HTTP message is released on every path.
                using (var _result = await operations.GetCPCycleAllWithHttpMessagesAsync(id, null, cancellationToken).ConfigureAwait(false))
                {
                    // Returned as object; the caller decides which model to deserialize or cast
                    // to.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Get Channel access Tiem695 All
            ///
            /// Operation Type: Queries test details
            ///
            /// This will retrieve Channel access time  data with all the details like channel access
            /// and etc..
            /// </summary>
            /// <remarks>
            /// retrieves CPChannelAccessResponse
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// Required. umetric test id
            /// </param>
            public static object GetCPChannelAccessAll(this IQuaredexTest operations, int id)
            {
                // Blocks the calling thread until the request completes. No cancellation token is
                // available on this overload; use the async version to cancel.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((IQuaredexTest)s).GetCPChannelAccessAllAsync(id), operations, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskCreationOptions.None, System.Threading.Tasks.TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Get Channel access Tiem695 All
            ///
            /// Operation Type: Queries test details
            ///
            /// This will retrieve Channel access time  data with all the details like channel access
            /// and etc..
            /// </summary>
            /// <remarks>
            /// retrieves CPChannelAccessResponse
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// Required. umetric test id
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<object> GetCPChannelAccessAllAsync(this IQuaredexTest operations, int id, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // ConfigureAwait(false) avoids resuming on the caller's context, which the
                // synchronous wrapper depends on to avoid deadlocks.
                using (var _result = await operations.GetCPChannelAccessAllWithHttpMessagesAsync(id, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body may hold a CPChannelAccessResponse or another shape; nothing here
                    // checks which.
                    return _result.Body;
                }
            }

            /// <summary>
            /// GetCPChannelDurationAll
            /// </summary>
            /// <remarks>
            /// Operation Type: Queries test details. This will retrieve Channel Duration  data with
            /// all the details like Threshold, channel Duration and etc..
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// Required. umetric test id
            /// </param>
            public static void GetCPChannelDurationAll(this IQuaredexTest operations, int id)
            {
                // Unlike most wrappers this one returns nothing, because the async operation it
                // calls exposes no body.
                System.Threading.Tasks.Task.Factory.StartNew(s => ((IQuaredexTest)s).GetCPChannelDurationAllAsync(id), operations, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskCreationOptions.None, System.Threading.Tasks.TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// GetCPChannelDurationAll
            /// </summary>
            /// <remarks>
            /// Operation Type: Queries test details. This will retrieve Channel Duration  data with
            /// all the details like Threshold, channel Duration and etc..
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// Required. umetric test id
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task GetCPChannelDurationAllAsync(this IQuaredexTest operations, int id, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // The result is awaited but neither read nor disposed here, so any response data
                // is discarded and only a failure reaches the caller, as an exception.
                await operations.GetCPChannelDurationAllWithHttpMessagesAsync(id, null, cancellationToken).ConfigureAwait(false);
            }

            /// <summary>
            /// GetCPChannelRttmAll
            ///
            /// Operation Type: Queries test details
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// Required. umetric test id
            /// </param>
            public static object GetCPChannelRttmAll(this IQuaredexTest operations, int id)
            {
                // Blocking wrapper over the async round-trip-time query; it runs on the thread
                // pool to stay free of the caller's synchronization context.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((IQuaredexTest)s).GetCPChannelRttmAllAsync(id), operations, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskCreationOptions.None, System.Threading.Tasks.TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// GetCPChannelRttmAll
            ///
            /// Operation Type: Queries test details
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// Required. umetric test id
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<object> GetCPChannelRttmAllAsync(this IQuaredexTest operations, int id, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // The result is disposed after its body is taken, so the HTTP response does not
                // stay open for the caller.
                using (var _result = await operations.GetCPChannelRttmAllWithHttpMessagesAsync(id, null, cancellationToken).ConfigureAwait(false))
                {
                    // Returned untyped; callers expecting a CPChannelByRttmResponse must cast or
                    // convert it themselves.
                    return _result.Body;
                }
            }

            /// <summary>
            /// GetVqSummaryAll
            /// </summary>
            /// <remarks>
            /// Operation Type: Queries VQ DB
            ///
            /// This will retrieve RMS summary data with all the details
            ///
            ///  retrieves channel delay with details like Id, CycleNumber, TestDevice, CallID,
            /// TestDeviceLabel,  Channel,  TimeStampUTC
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// Required. umetric test id
            /// </param>
            public static object GetVqSummaryAll(this IQuaredexTest operations, int id)
            {
                // Blocking wrapper; exceptions from the HTTP call are rethrown directly rather
                // than wrapped in an AggregateException.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((IQuaredexTest)s).GetVqSummaryAllAsync(id), operations, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskCreationOptions.None, System.Threading.Tasks.TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// GetVqSummaryAll
            /// </summary>
            /// <remarks>
            /// Operation Type: Queries VQ DB
            ///
            /// This will retrieve RMS summary data with all the details
            ///
            ///  retrieves channel delay with details like Id, CycleNumber, TestDevice, CallID,
            /// TestDeviceLabel,  Channel,  TimeStampUTC
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// Required. umetric test id
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<object> GetVqSummaryAllAsync(this IQuaredexTest operations, int id, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // No custom headers are sent; the cancellation token is passed through so the
                // caller can stop the request.
                using (var _result = await operations.GetVqSummaryAllWithHttpMessagesAsync(id, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <summary>
            /// Cycle All
            ///
            /// Operation Type: Queries VQ DB
            ///
            /// This will retrieve Cycle  data with all the details like test device, call ID, call
            /// result and etc..
            /// </summary>
            /// <remarks>
            /// retrieves VqCycle
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// Required. umetric test id
            /// </param>
            public static object GetVQCycleAll(this IQuaredexTest operations, int id)
            {
                // Synchronous form of the VQ cycle query, offloaded to the thread pool so a
                // blocking wait does not deadlock.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((IQuaredexTest)s).GetVQCycleAllAsync(id), operations, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskCreationOptions.None, System.Threading.Tasks.TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Cycle All
            ///
            /// Operation Type: Queries VQ DB
            ///
            /// This will retrieve Cycle  data with all the details like test device, call ID, call
            /// result and etc..
            /// </summary>
            /// <remarks>
            /// retrieves VqCycle
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// Required. umetric test id
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<object> GetVQCycleAllAsync(this IQuaredexTest operations, int id, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // The using block releases the response even if reading the body throws.
                using (var _result = await operations.GetVQCycleAllWithHttpMessagesAsync(id, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <summary>
            /// Get RMS UplinkAll
            ///
            /// Operation Type: Queries VQ DB
            /// returns the response for Uplink
            /// </summary>
            /// <remarks>
            /// retrieves mos uplink with details
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// Required. umetric test id
            /// </param>
            public static object GetVqMosUplinkAll(this IQuaredexTest operations, int id)
            {
                // Blocking wrapper for the uplink query; it cannot be cancelled because
                // CancellationToken.None is used.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((IQuaredexTest)s).GetVqMosUplinkAllAsync(id), operations, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskCreationOptions.None, System.Threading.Tasks.TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Get RMS UplinkAll
            ///
            /// Operation Type: Queries VQ DB
            /// returns the response for Uplink
            /// </summary>
            /// <remarks>
            /// retrieves mos uplink with details
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// Required. umetric test id
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<object> GetVqMosUplinkAllAsync(this IQuaredexTest operations, int id, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // The uplink body is returned as object; callers must cast it to the model they
                // expect.
                using (var _result = await operations.GetVqMosUplinkAllWithHttpMessagesAsync(id, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <summary>
            /// Get RMS DownlinkAll
            ///
            /// Operation Type: Queries VQ DB
            /// returns the response for Downlink
            /// </summary>
            /// <remarks>
            /// retrieves mos downlink with details
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// Required. umetric test id
            /// </param>
            public static object GetVqMosDownlinkAll(this IQuaredexTest operations, int id)
            {
                // Blocking wrapper for the downlink query, the counterpart of the uplink wrapper.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((IQuaredexTest)s).GetVqMosDownlinkAllAsync(id), operations, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskCreationOptions.None, System.Threading.Tasks.TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Get RMS DownlinkAll
            ///
            /// Operation Type: Queries VQ DB
            /// returns the response for Downlink
            /// </summary>
            /// <remarks>
            /// retrieves mos downlink with details
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// Required. umetric test id
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<object> GetVqMosDownlinkAllAsync(this IQuaredexTest operations, int id, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // The response is disposed after its body is read; keep only the body, not the
                // wrapper.
                using (var _result = await operations.GetVqMosDownlinkAllWithHttpMessagesAsync(id, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <summary>
            /// Delay Cycle All
            ///
            /// Operation Type: Queries VQ DB
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// Required. umetric test id
            /// </param>
            public static object GetDelayCycleAll(this IQuaredexTest operations, int id)
            {
                // Blocking wrapper for the delay cycle query; it is offloaded to the thread pool
                // for the same deadlock reason as the others.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((IQuaredexTest)s).GetDelayCycleAllAsync(id), operations, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskCreationOptions.None, System.Threading.Tasks.TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Delay Cycle All
            ///
            /// Operation Type: Queries VQ DB
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// Required. umetric test id
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<object> GetDelayCycleAllAsync(this IQuaredexTest operations, int id, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // No custom headers; the caller's token is forwarded so the request can be
                // cancelled.
                using (var _result = await operations.GetDelayCycleAllWithHttpMessagesAsync(id, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <summary>
            /// UpdateTestReviewed
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// Required. umetric test id
            /// </param>
            public static object UpdateTestReviewed(this IQuaredexTest operations, int id)
            {
                // This wrapper changes server state rather than only reading. Because it blocks
                // until the service answers, a failure surfaces here as an exception.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((IQuaredexTest)s).UpdateTestReviewedAsync(id), operations, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskCreationOptions.None, System.Threading.Tasks.TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// UpdateTestReviewed
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// Required. umetric test id
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<object> UpdateTestReviewedAsync(this IQuaredexTest operations, int id, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // The id selects the test to mark as reviewed. Whatever the service returns is
                // passed back as object.
                using (var _result = await operations.UpdateTestReviewedWithHttpMessagesAsync(id, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }
    }
}
