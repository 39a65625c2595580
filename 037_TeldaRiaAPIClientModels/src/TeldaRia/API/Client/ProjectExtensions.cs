using Microsoft.Rest;
using TeldaRia.API.Client.Models;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace TeldaRia.API.Client
{
    /// <summary>
    /// Extension methods for Project.
    /// </summary>
    public static class ProjectExtensions
    {
            /// <summary>
            /// Get Average or All devices progress by ID
            /// </summary>
            /// <remarks>
            /// Get Average or All devices progress by ID
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// ID of project
            /// </param>
            public static System.Collections.Generic.IList<TeldaRia.API.Client.Models.ProjectOverview> GetProjectProgress(this IProject operations, int id)
            {
                // Blocking form. StartNew on TaskScheduler.Default runs the async call on a
                // thread-pool thread, so its continuations never need the caller's synchronization
                // context. Blocking directly on the async method from a UI or classic ASP.NET
                // thread could otherwise deadlock. Unwrap is required because the lambda returns a
                // Task, so StartNew yields Task<Task<T>>. GetAwaiter().GetResult() rethrows the
                // original exception, such as HttpOperationException, rather than wrapping it in
                // an AggregateException as .Result or Wait() would. The call passes
                // CancellationToken.None, so the blocking form cannot be cancelled.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((IProject)s).GetProjectProgressAsync(id), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Get Average or All devices progress by ID
            /// </summary>
            /// <remarks>
            /// Get Average or All devices progress by ID
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// ID of project
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<System.Collections.Generic.IList<TeldaRia.API.Client.Models.ProjectOverview>> GetProjectProgressAsync(this IProject operations, int id, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Passing null for the custom headers means only the client's default headers are
                // sent. ConfigureAwait(false) resumes off the caller's context. This is what lets
                // the blocking wrapper above wait without deadlocking, and it must stay on every
                // await in this path.
                using (var _result = await operations.GetProjectProgressWithHttpMessagesAsync(id, null, cancellationToken).ConfigureAwait(false))
                {
                    // Body is already deserialized before the using block disposes the response,
                    // so returning it here still holds after the underlying HTTP request and
                    // response messages are released. A successful response with no content yields
                    // null, so callers should expect a null list as well as an empty one.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Get Average or All devices progress by ID
            /// </summary>
            /// <remarks>
            /// Get Average or All devices progress by ID
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// ID of device
            /// </param>
            public static System.Collections.Generic.IList<TeldaRia.API.Client.Models.ProjectOverview> GetDeviceProgress(this IProject operations, int id)
            {
                // The same sync-over-async pattern as GetProjectProgress. The operations object is
                // passed as the StartNew state argument and cast back inside the lambda, while id
                // is still captured by the closure. Exceptions surface unwrapped and cancellation
                // is not available.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((IProject)s).GetDeviceProgressAsync(id), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Get Average or All devices progress by ID
            /// </summary>
            /// <remarks>
            /// Get Average or All devices progress by ID
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// ID of device
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<System.Collections.Generic.IList<TeldaRia.API.Client.Models.ProjectOverview>> GetDeviceProgressAsync(this IProject operations, int id, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Here id identifies a device, not a project, even though the return type matches
                // GetProjectProgressAsync. Custom headers are null and the context is not
                // captured, for the reason given above.
                using (var _result = await operations.GetDeviceProgressWithHttpMessagesAsync(id, null, cancellationToken).ConfigureAwait(false))
                {
                    // The response wrapper is disposed on leaving the block. Only the deserialized
                    // list survives, so status code and headers are not available to callers of
                    // this method.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Get projects under organization by ID
            /// </summary>
            /// <remarks>
            /// Get projects under organization by ID
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='orgId'>
            /// Organization id
            /// </param>
            public static object GetProjects(this IProject operations, int orgId)
            {
                // Blocking wrapper with the same rules: default scheduler, Unwrap, original
                // exception rethrown, and no cancellation.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((IProject)s).GetProjectsAsync(orgId), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Get projects under organization by ID
            /// </summary>
            /// <remarks>
            /// Get projects under organization by ID
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='orgId'>
            /// Organization id
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<object> GetProjectsAsync(this IProject operations, int orgId, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The result is typed as object, so the caller must inspect or cast it. Its
                // concrete shape depends on how the generated operation deserializes the response.
                using (var _result = await operations.GetProjectsWithHttpMessagesAsync(orgId, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body may be null when the service returns no content. It remains valid
                    // after the response is disposed.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Create Custom Data Set
            /// </summary>
            /// <remarks>
            /// Create Custom Data Set
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='orgId'>
            /// Organization id
            /// </param>
            /// <param name='psRequest'>
            /// </param>
            public static object AddSearchCriteria(this IProject operations, int orgId, SearchCriteriaRequest psRequest)
            {
                // Blocking wrapper. psRequest is captured by the closure and sent as passed, so
                // changes made to it before the background task serializes it may be visible in
                // the request.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((IProject)s).AddSearchCriteriaAsync(orgId, psRequest), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Create Custom Data Set
            /// </summary>
            /// <remarks>
            /// Create Custom Data Set
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='orgId'>
            /// Organization id
            /// </param>
            /// <param name='psRequest'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<object> AddSearchCriteriaAsync(this IProject operations, int orgId, SearchCriteriaRequest psRequest, CancellationToken cancellationToken = default(CancellationToken))
            {
                // psRequest is forwarded unchanged. Any required-field validation happens inside
                // the generated operation and surfaces as an exception before the request is sent.
                using (var _result = await operations.AddSearchCriteriaWithHttpMessagesAsync(orgId, psRequest, null, cancellationToken).ConfigureAwait(false))
                {
                    // Returned as an untyped object, and null is possible. The HTTP response
                    // itself is released on leaving the block.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Delete Project
            /// </summary>
            /// <remarks>
            /// Delete Project
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// project id
            /// </param>
            public static object DeleteProject(this IProject operations, int id)
            {
                // Blocking wrapper for a destructive call. Because it cannot be cancelled, once
                // started the delete request is always sent unless the operation fails first.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((IProject)s).DeleteProjectAsync(id), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Delete Project
            /// </summary>
            /// <remarks>
            /// Delete Project
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// project id
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<object> DeleteProjectAsync(this IProject operations, int id, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The token passed here can stop the delete before or during the HTTP exchange.
                // Cancelling after the request reaches the service does not undo the deletion.
                using (var _result = await operations.DeleteProjectWithHttpMessagesAsync(id, null, cancellationToken).ConfigureAwait(false))
                {
                    // An untyped body, possibly null. An error status is reported by an exception
                    // from the operation rather than by this return value.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Update CP Cycles
            /// </summary>
            /// <remarks>
            /// Update CP Cycles
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// project id
            /// </param>
            /// <param name='cpUpdateRequest'>
            /// </param>
            public static object UpdateCPCycles(this IProject operations, int id, CPCycleUpdateRequest cpUpdateRequest)
            {
                // Blocking wrapper. Exceptions from the update are rethrown unwrapped and there is
                // no way to cancel.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((IProject)s).UpdateCPCyclesAsync(id, cpUpdateRequest), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Update CP Cycles
            /// </summary>
            /// <remarks>
            /// Update CP Cycles
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// project id
            /// </param>
            /// <param name='cpUpdateRequest'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<object> UpdateCPCyclesAsync(this IProject operations, int id, CPCycleUpdateRequest cpUpdateRequest, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The id is a project id. cpUpdateRequest is forwarded unchanged and the context
                // is not captured.
                using (var _result = await operations.UpdateCPCyclesWithHttpMessagesAsync(id, cpUpdateRequest, null, cancellationToken).ConfigureAwait(false))
                {
                    // The untyped body is returned after disposal of the response and may be null.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Update VQ Cycles
            /// </summary>
            /// <remarks>
            /// Update VQ Cycles
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// project id
            /// </param>
            /// <param name='vqUpdateRequest'>
            /// </param>
            public static object UpdateVqCycles(this IProject operations, int id, VQCycleUpdateRequest vqUpdateRequest)
            {
                // Blocking wrapper, with the same scheduling and exception behaviour as the other
                // update calls.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((IProject)s).UpdateVqCyclesAsync(id, vqUpdateRequest), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Update VQ Cycles
            /// </summary>
            /// <remarks>
            /// Update VQ Cycles
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// project id
            /// </param>
            /// <param name='vqUpdateRequest'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<object> UpdateVqCyclesAsync(this IProject operations, int id, VQCycleUpdateRequest vqUpdateRequest, CancellationToken cancellationToken = default(CancellationToken))
            {
                // vqUpdateRequest is forwarded as given. Validation and error status codes surface
                // as exceptions from the generated operation.
                using (var _result = await operations.UpdateVqCyclesWithHttpMessagesAsync(id, vqUpdateRequest, null, cancellationToken).ConfigureAwait(false))
                {
                    // Untyped, possibly null result. The response wrapper is released here.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Update DC Cycles
            /// </summary>
            /// <remarks>
            /// Update DC Cycles
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// project id
            /// </param>
            /// <param name='dcUpdateRequest'>
            /// </param>
            public static object UpdateDelayCycles(this IProject operations, int id, DelayCycleUpdateRequest dcUpdateRequest)
            {
                // Blocking wrapper for the delay-cycle update. Note that the parameter prefix is
                // dc while the method name says Delay.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((IProject)s).UpdateDelayCyclesAsync(id, dcUpdateRequest), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Update DC Cycles
            /// </summary>
            /// <remarks>
            /// Update DC Cycles
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// project id
            /// </param>
            /// <param name='dcUpdateRequest'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<object> UpdateDelayCyclesAsync(this IProject operations, int id, DelayCycleUpdateRequest dcUpdateRequest, CancellationToken cancellationToken = default(CancellationToken))
            {
                // dcUpdateRequest is forwarded unchanged, with null custom headers and no captured
                // context.
                using (var _result = await operations.UpdateDelayCyclesWithHttpMessagesAsync(id, dcUpdateRequest, null, cancellationToken).ConfigureAwait(false))
                {
                    // An untyped body that may be null. The HTTP response is disposed after it is
                    // read.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Get all sessions for device inside the project
            /// </summary>
            /// <remarks>
            /// Get all sessions for device inside the project
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// project id
            /// </param>
            public static object GetSessions(this IProject operations, int id)
            {
                // Blocking wrapper. Despite the summary wording about a device, the id passed is a
                // project id.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((IProject)s).GetSessionsAsync(id), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Get all sessions for device inside the project
            /// </summary>
            /// <remarks>
            /// Get all sessions for device inside the project
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// project id
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<object> GetSessionsAsync(this IProject operations, int id, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Forwards the project id. The result is untyped because the generated operation
                // declares object.
                using (var _result = await operations.GetSessionsWithHttpMessagesAsync(id, null, cancellationToken).ConfigureAwait(false))
                {
                    // May return null. The response is disposed on leaving the block.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Update All scenario Reviewed
            /// </summary>
            /// <remarks>
            /// Update all the scenario reviewed stats for a device/project.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// project id
            /// </param>
            public static object RefreshScenarioReviewed(this IProject operations, int id)
            {
                // Blocking wrapper for the stats refresh. The call waits until the service
                // responds, and it cannot be cancelled.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((IProject)s).RefreshScenarioReviewedAsync(id), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Update All scenario Reviewed
            /// </summary>
            /// <remarks>
            /// Update all the scenario reviewed stats for a device/project.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='id'>
            /// project id
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<object> RefreshScenarioReviewedAsync(this IProject operations, int id, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Cancelling the token abandons the wait. It does not tell whether the server-side
                // refresh has already run.
                using (var _result = await operations.RefreshScenarioReviewedWithHttpMessagesAsync(id, null, cancellationToken).ConfigureAwait(false))
                {
                    // The untyped body is returned after disposal and may be null.
                    return _result.Body;
                }
            }
    }
}
