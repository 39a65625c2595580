using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Quaredex.Api.Client;
using Quaredex.Api.Client.Models;
using Microsoft.Rest;

namespace Quaredex.Api.Client
{
    /// <summary>
    /// Convenience wrappers that return only the deserialized body and drop headers and status.
    /// </summary>
    public static class QuaredexBaseApiExtensions
    {
        /// <summary>
        /// Returns user's AD information, if permissions are configured to do
        /// so.
        /// </summary>
        /// <remarks>
        /// Returns user's AD information, if permissions are configured to do
        /// so.
        /// </remarks>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='userPrincipalName'>
        /// The UPN of the user to request
        /// </param>
        public static Quaredex.Api.Client.Models.User GetADUser(this IQuaredexBaseApi operations, string userPrincipalName)
        {
            // Runs the async call on the default thread-pool scheduler and then blocks, so its
            // continuations never need the caller's synchronization context; blocking directly on
            // a UI or request thread could deadlock. Unwrap turns the nested task into the inner
            // result, and GetResult rethrows the original exception rather than an
            // AggregateException.
            return Task.Factory.StartNew(s => ((IQuaredexBaseApi)s).GetADUserAsync(userPrincipalName), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Returns user's AD information, if permissions are configured to do
        /// so.
        /// </summary>
        /// <remarks>
        /// Returns user's AD information, if permissions are configured to do
        /// so.
        /// </remarks>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='userPrincipalName'>
        /// The UPN of the user to request
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        /// <exception cref="Microsoft.Rest.HttpOperationException">
        /// Thrown when the operation returned an invalid status code
        /// </exception>
        public static async Task<Quaredex.Api.Client.Models.User> GetADUserAsync(this IQuaredexBaseApi operations, string userPrincipalName, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The response wrapper is disposed once the body is read, so the body must be taken
            // out before the using block ends; ConfigureAwait(false) avoids resuming on the
            // caller's context.
            using (var _result = await operations.GetADUserWithHttpMessagesAsync(userPrincipalName, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

    }
}
