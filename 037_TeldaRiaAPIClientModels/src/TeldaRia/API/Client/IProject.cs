/*
 * Declares the project operations of the TeldaRia REST client. Each method sends one request and
 * returns a task for an HttpOperationResponse. Only the two progress calls type their body, as a
 * list of ProjectOverview; the others return the body as object. Every method accepts optional
 * extra request headers and a cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Rest;
using TeldaRia.API.Client.Models;

namespace TeldaRia.API.Client
{
    /// <summary>
    /// Operations on projects: progress, sessions, search criteria and cycle exclusions.
    /// </summary>
    public partial interface IProject
    {
        /// <summary>
        /// Progress overview rows for the project with this id.
        /// </summary>
        Task<HttpOperationResponse<IList<ProjectOverview>>> GetProjectProgressWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Per-device progress rows for the project with this id, in the same ProjectOverview shape
        /// as the project progress call.
        /// </summary>
        Task<HttpOperationResponse<IList<ProjectOverview>>> GetDeviceProgressWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Takes an organisation id rather than a project id.
        /// </summary>
        Task<HttpOperationResponse<object>> GetProjectsWithHttpMessagesAsync(int orgId, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// The search criteria request is sent for the given organisation.
        /// </summary>
        Task<HttpOperationResponse<object>> AddSearchCriteriaWithHttpMessagesAsync(int orgId, SearchCriteriaRequest psRequest, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> DeleteProjectWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// The CP, VQ and delay update methods each take the project id and their own cycle update
        /// request type.
        /// </summary>
        Task<HttpOperationResponse<object>> UpdateCPCyclesWithHttpMessagesAsync(int id, CPCycleUpdateRequest cpUpdateRequest, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> UpdateVqCyclesWithHttpMessagesAsync(int id, VQCycleUpdateRequest vqUpdateRequest, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> UpdateDelayCyclesWithHttpMessagesAsync(int id, DelayCycleUpdateRequest dcUpdateRequest, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> GetSessionsWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Takes only the project id, with no request body.
        /// </summary>
        Task<HttpOperationResponse<object>> RefreshScenarioReviewedWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));
    }
}
