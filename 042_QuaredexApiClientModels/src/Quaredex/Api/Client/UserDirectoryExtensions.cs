using Microsoft.Rest;
using Quaredex.Api.Client.Models;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Quaredex.Api.Client
{
    /// <summary>
    /// Extension methods for UserDirectory.
    /// </summary>
    public static partial class UserDirectoryExtensions
    {
            /// <summary>
            /// Summarizes product availability and roles for the specified, authenticated
            /// user
            /// </summary>
            /// <remarks>
            /// Summarizes product availability and roles for the specified, authenticated
            /// user
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <return>
            /// Returns a 'ProductRoleSummary' for Quaredex, Mojo, or Nixxit for which the
            /// user has rights and an assigned and currently-active role.
            /// </return>
            public static IList<ProductRoleSummary> GetProductRoles(this IUserDirectory operations)
            {
                // The sync wrapper starts the async call on the default thread pool scheduler and
                // then blocks on it. Because the task does not run on the caller's synchronization
                // context, blocking here does not deadlock a UI or ASP.NET thread that is waiting
                // for it. GetAwaiter().GetResult() rethrows the original exception instead of
                // wrapping it in an AggregateException.
                return Task.Factory.StartNew(s => ((IUserDirectory)s).GetProductRolesAsync(), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Summarizes product availability and roles for the specified, authenticated
            /// user
            /// </summary>
            /// <remarks>
            /// Summarizes product availability and roles for the specified, authenticated
            /// user
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <return>
            /// Returns a 'ProductRoleSummary' for Quaredex, Mojo, or Nixxit for which the
            /// user has rights and an assigned and currently-active role.
            /// </return>
            public static async Task<IList<ProductRoleSummary>> GetProductRolesAsync(this IUserDirectory operations, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Passing null for the custom headers sends only the default request headers. The
                // using block disposes the HTTP response once Body has been read, so callers get
                // only the deserialized body and never the status code or headers.
                using (var _result = await operations.GetProductRolesWithHttpMessagesAsync(null, cancellationToken).ConfigureAwait(false))
                {
                    // Body is whatever the response deserialized into. It may be null if the
                    // service returned no content.
                    return _result.Body;
                }
            }

            /// <summary>
            /// The return type is object because the response shape is not typed here. Callers must
            /// cast or inspect the result themselves.
            /// </summary>
            public static object GetAll(this IUserDirectory operations)
            {
                // This uses the same blocking pattern as GetProductRoles: it runs on the default
                // scheduler so the wait cannot capture the caller's context.
                return Task.Factory.StartNew(s => ((IUserDirectory)s).GetAllAsync(), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<object> GetAllAsync(this IUserDirectory operations, CancellationToken cancellationToken = default(CancellationToken))
            {
                // No cancellation token reaches the sync overload. Only this async form can be
                // cancelled.
                using (var _result = await operations.GetAllWithHttpMessagesAsync(null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <summary>
            /// orgId defaults to null, and per the parameter docs it is needed only when creating a
            /// site admin account. It is forwarded unchanged to the HTTP layer.
            /// </summary>
            public static object AddUserAccount(this IUserDirectory operations, UserAccountAddRequest newAccount, int? orgId = default(int?))
            {
                // newAccount and orgId are captured by the lambda rather than passed as state.
                // Only the operations object travels through the state argument.
                return Task.Factory.StartNew(s => ((IUserDirectory)s).AddUserAccountAsync(newAccount, orgId), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='newAccount'>
            /// New user account parameters
            /// </param>
            /// <param name='orgId'>
            /// Organization (company) id for the account. This is only required when creating
            /// a site admin account
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<object> AddUserAccountAsync(this IUserDirectory operations, UserAccountAddRequest newAccount, int? orgId = default(int?), CancellationToken cancellationToken = default(CancellationToken))
            {
                // The argument order is account, orgId, headers, token. It must match the
                // WithHttpMessages signature, because null headers sit between the payload and the
                // token.
                using (var _result = await operations.AddUserAccountWithHttpMessagesAsync(newAccount, orgId, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <summary>
            /// userId is a non-nullable int, so a caller cannot omit it. Zero or negative values
            /// are passed through as given.
            /// </summary>
            public static object GetUser(this IUserDirectory operations, int userId)
            {
                return Task.Factory.StartNew(s => ((IUserDirectory)s).GetUserAsync(userId), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='userId'>
            /// The id of the user
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<object> GetUserAsync(this IUserDirectory operations, int userId, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The response is disposed before returning, so the returned object must not
                // depend on the live HTTP stream.
                using (var _result = await operations.GetUserWithHttpMessagesAsync(userId, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <summary>
            /// This sends the id and the update payload together. No check here ensures that the
            /// payload refers to the same account as the id.
            /// </summary>
            public static object UpdateUserAccount(this IUserDirectory operations, int id, UserAccountUpdateRequest accountUpdates)
            {
                return Task.Factory.StartNew(s => ((IUserDirectory)s).UpdateUserAccountAsync(id, accountUpdates), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// The account Id
            /// </param>
            /// <param name='accountUpdates'>
            /// The updates to the user account.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<object> UpdateUserAccountAsync(this IUserDirectory operations, int id, UserAccountUpdateRequest accountUpdates, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The response is disposed after Body is read. Any error status surfaces as an
                // exception from the awaited call, not through the return value.
                using (var _result = await operations.UpdateUserAccountWithHttpMessagesAsync(id, accountUpdates, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <summary>
            /// ConfirmOption is required here even though the sync form offers no default. Callers
            /// must always construct one.
            /// </summary>
            public static object DeleteUserAccount(this IUserDirectory operations, int id, ConfirmOption options)
            {
                return Task.Factory.StartNew(s => ((IUserDirectory)s).DeleteUserAccountAsync(id, options), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// The account id
            /// </param>
            /// <param name='options'>
            /// Options for the delete operation
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<object> DeleteUserAccountAsync(this IUserDirectory operations, int id, ConfirmOption options, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The id and the delete options are forwarded as given. Whatever confirmation the
                // service requires is decided by the options object.
                using (var _result = await operations.DeleteUserAccountWithHttpMessagesAsync(id, options, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <summary>
            /// This takes only the user id. The service decides the generated name, and the result
            /// comes back as an untyped object.
            /// </summary>
            public static object CreateReportUsername(this IUserDirectory operations, int id)
            {
                return Task.Factory.StartNew(s => ((IUserDirectory)s).CreateReportUsernameAsync(id), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// The user id
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<object> CreateReportUsernameAsync(this IUserDirectory operations, int id, CancellationToken cancellationToken = default(CancellationToken))
            {
                // No request body is sent besides the id, so repeated calls depend on the service
                // for duplicate handling.
                using (var _result = await operations.CreateReportUsernameWithHttpMessagesAsync(id, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <summary>
            /// This follows the same blocking pattern as CreateReportUsername, producing a cloud
            /// user name for the given id.
            /// </summary>
            public static object CreateAzureUsername(this IUserDirectory operations, int id)
            {
                return Task.Factory.StartNew(s => ((IUserDirectory)s).CreateAzureUsernameAsync(id), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// The user id
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<object> CreateAzureUsernameAsync(this IUserDirectory operations, int id, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The response is disposed once Body has been read.
                using (var _result = await operations.CreateAzureUsernameWithHttpMessagesAsync(id, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <summary>
            /// Change password for the specified account
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// The account Id
            /// </param>
            /// <param name='passwords'>
            /// New and old password
            /// </param>
            public static object SavePassword(this IUserDirectory operations, int id, UserProfileChangePassword passwords)
            {
                // The passwords object is captured in the closure. It stays referenced until the
                // task completes.
                return Task.Factory.StartNew(s => ((IUserDirectory)s).SavePasswordAsync(id, passwords), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Change password for the specified account
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// The account Id
            /// </param>
            /// <param name='passwords'>
            /// New and old password
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<object> SavePasswordAsync(this IUserDirectory operations, int id, UserProfileChangePassword passwords, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Both the old and the new password travel in one request body. Disposing the
                // response afterwards releases it promptly.
                using (var _result = await operations.SavePasswordWithHttpMessagesAsync(id, passwords, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <summary>
            /// Returns a QuareDex account associated with the specified username
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='upn'>
            /// QuareDex account name
            /// </param>
            public static object GetUserQuaredexInfo(this IUserDirectory operations, string upn)
            {
                // upn is a string and is forwarded even if it is null or empty. Any validation
                // happens in the HTTP layer or on the service.
                return Task.Factory.StartNew(s => ((IUserDirectory)s).GetUserQuaredexInfoAsync(upn), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Returns a QuareDex account associated with the specified username
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='upn'>
            /// QuareDex account name
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<object> GetUserQuaredexInfoAsync(this IUserDirectory operations, string upn, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The result is returned untyped, so callers must cast it to the expected account
                // shape.
                using (var _result = await operations.GetUserQuaredexInfoWithHttpMessagesAsync(upn, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }
    }
}
