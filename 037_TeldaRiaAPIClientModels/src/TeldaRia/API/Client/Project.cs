/*
 * Wraps the project endpoints of the TeldaRia API as typed calls. Each method turns its ids into
 * route segments with Client.Path, joins them under api/project, and returns the task from
 * Client.SendAsync without awaiting it, so status and parse failures surface only when the caller
 * awaits. Methods declared as object that also pass a body type hand back an instance of that type
 * behind object, which the caller must cast. The only shared state is the Client reference.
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
    /// Each operation sends one request through TeldaRiaAPI.SendAsync.
    /// </summary>
    public partial class Project : IServiceOperations<TeldaRiaAPI>, IProject
    {
        /// <summary>
        /// The TeldaRiaAPI constructor passes itself here, so every call goes through that client's
        /// BaseUri, credentials and serializer settings.
        /// </summary>
        public Project(TeldaRiaAPI client)
        {
            Client = client;
        }

        public TeldaRiaAPI Client { get; private set; }

        public Task<HttpOperationResponse<IList<ProjectOverview>>> GetProjectProgressWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // No body type is passed, so the reply is read straight into IList<ProjectOverview>;
            // for id 7 the route is api/project/7/progress.
            return Client.SendAsync<IList<ProjectOverview>>("GET", "api/project/" + Client.Path(id) + "/progress", null, customHeaders, cancellationToken);
        }

        public Task<HttpOperationResponse<IList<ProjectOverview>>> GetDeviceProgressWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Same reply shape as project progress; the id is placed after the device segment
            // instead.
            return Client.SendAsync<IList<ProjectOverview>>("GET", "api/project/device/" + Client.Path(id) + "/progress", null, customHeaders, cancellationToken);
        }

        public Task<HttpOperationResponse<object>> GetProjectsWithHttpMessagesAsync(int orgId, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Body holds a ProjectSummaryResponse typed as object, so callers cast it before use.
            return Client.SendAsync<object>("GET", "api/project/organization/" + Client.Path(orgId), null, customHeaders, cancellationToken, typeof(ProjectSummaryResponse));
        }

        public Task<HttpOperationResponse<object>> AddSearchCriteriaWithHttpMessagesAsync(int orgId, SearchCriteriaRequest psRequest, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // psRequest becomes the JSON body with null properties left out; a null request sends
            // no body at all.
            return Client.SendAsync<object>("POST", "api/project/organization/" + Client.Path(orgId) + "/searchcriteria", psRequest, customHeaders, cancellationToken, typeof(ProjectSummaryResponse));
        }

        public Task<HttpOperationResponse<object>> DeleteProjectWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // With no body type and T of object, a non-empty reply is parsed into a generic JSON
            // token; an empty reply leaves Body null.
            return Client.SendAsync<object>("DELETE", "api/project/" + Client.Path(id), null, customHeaders, cancellationToken);
        }

        public Task<HttpOperationResponse<object>> UpdateCPCyclesWithHttpMessagesAsync(int id, CPCycleUpdateRequest cpUpdateRequest, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The CP, VQ and delay cycle updates share one pattern: a PUT of the update request to
            // the project's own segment, with the reply read as StatusSummary.
            return Client.SendAsync<object>("PUT", "api/project/" + Client.Path(id) + "/cpcycles", cpUpdateRequest, customHeaders, cancellationToken, typeof(StatusSummary));
        }

        public Task<HttpOperationResponse<object>> UpdateVqCyclesWithHttpMessagesAsync(int id, VQCycleUpdateRequest vqUpdateRequest, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Client.SendAsync<object>("PUT", "api/project/" + Client.Path(id) + "/vqcycles", vqUpdateRequest, customHeaders, cancellationToken, typeof(StatusSummary));
        }

        public Task<HttpOperationResponse<object>> UpdateDelayCyclesWithHttpMessagesAsync(int id, DelayCycleUpdateRequest dcUpdateRequest, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Client.SendAsync<object>("PUT", "api/project/" + Client.Path(id) + "/delaycycles", dcUpdateRequest, customHeaders, cancellationToken, typeof(StatusSummary));
        }

        public Task<HttpOperationResponse<object>> GetSessionsWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Sends no body; the reply is read as SessionInfoResponse and typed as object.
            return Client.SendAsync<object>("GET", "api/project/" + Client.Path(id) + "/sessions", null, customHeaders, cancellationToken, typeof(SessionInfoResponse));
        }

        public Task<HttpOperationResponse<object>> RefreshScenarioReviewedWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A POST with no body; the reply is read as IList<ProjectOverview>, which the JSON
            // library fills as a List.
            return Client.SendAsync<object>("POST", "api/project/" + Client.Path(id) + "/refreshscenarioreviewed", null, customHeaders, cancellationToken, typeof(IList<ProjectOverview>));
        }
    }
}
