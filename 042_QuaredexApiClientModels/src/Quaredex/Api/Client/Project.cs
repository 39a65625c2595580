/*
 * Implements each IProject operation as one call to the shared client's SendAsync, passing the
 * HTTP verb, a path built by joining fixed segments with Client.Path of each id, an optional body,
 * the caller's headers and token, and for most calls a Type naming the expected reply model. Paths
 * are built outer to inner, so a scenario path is api/project/, the project id, /test/, the test
 * id, /scenario/, the scenario id. Five add and update methods call Validate on a non-null body
 * before sending; the rest send their bodies as given.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Rest;
using Quaredex.Api.Client.Models;

namespace Quaredex.Api.Client
{
    /// <summary>
    /// Operations on projects, their test devices, labels, tests, scenarios and reports.
    /// Each operation sends one request through QuaredexBaseApi.SendAsync.
    /// </summary>
    public partial class Project : IServiceOperations<QuaredexBaseApi>, IProject
    {
        public Project(QuaredexBaseApi client)
        {
            Client = client;
        }

        /// <summary>
        /// Assigned only in the constructor; every path and send below goes through this client,
        /// including the Path calls that render each id.
        /// </summary>
        public QuaredexBaseApi Client { get; private set; }

        public Task<HttpOperationResponse<object>> SearchProjectsWithHttpMessagesAsync(ProjectFindRequest requestParams, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Search is a POST to a fixed path with the criteria as its body; ProjectFindResponse
            // is named for the reply although the declared result is object.
            return Client.SendAsync<object>("POST", "api/project/search", requestParams, customHeaders, cancellationToken, typeof(ProjectFindResponse));
        }

        public Task<HttpOperationResponse<object>> GetProjectDetailsWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // GET with no body; ProjectDetailsResponse is named for the reply, the same model
            // AddProject names for its created project.
            return Client.SendAsync<object>("GET", "api/project/" + Client.Path(id), null, customHeaders, cancellationToken, typeof(ProjectDetailsResponse));
        }

        public Task<HttpOperationResponse<object>> DeleteProjectWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Deleting a project sends no body and names no reply model, unlike the nested
            // deletes, which send a ConfirmOption.
            return Client.SendAsync<object>("DELETE", "api/project/" + Client.Path(id), null, customHeaders, cancellationToken);
        }

        public Task<HttpOperationResponse<object>> AddProjectWithHttpMessagesAsync(ProjectCreateRequest projectInfo, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Validation runs only when a body is given; a null projectInfo skips it and is passed
            // to SendAsync as null.
            if (projectInfo != null)
            {
                // Because this method is not async, an exception thrown by Validate reaches the
                // caller directly instead of as a faulted task, and no request is sent.
                projectInfo.Validate();
            }
            return Client.SendAsync<object>("POST", "api/project", projectInfo, customHeaders, cancellationToken, typeof(ProjectDetailsResponse));
        }

        public Task<HttpOperationResponse<object>> RefreshProjectScenarioWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Refresh is a POST with no body to the project path plus /refresh;
            // ScenarioCompletions is the model named for the reply.
            return Client.SendAsync<object>("POST", "api/project/" + Client.Path(id) + "/refresh", null, customHeaders, cancellationToken, typeof(ScenarioCompletions));
        }

        public Task<HttpOperationResponse<object>> GetTestDevicesWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The collection GET names a list type, IList<ProjectTestDeviceResponse>, while the
            // single get, add and update name one ProjectTestDeviceResponse.
            return Client.SendAsync<object>("GET", "api/project/" + Client.Path(id) + "/testdevice", null, customHeaders, cancellationToken, typeof(IList<ProjectTestDeviceResponse>));
        }

        public Task<HttpOperationResponse<object>> AddTestDeviceWithHttpMessagesAsync(int id, ProjectTestDeviceAddRequest newDevice, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (newDevice != null)
            {
                newDevice.Validate();
            }
            // POSTs to the project's /testdevice collection; the new device's id is not part of
            // the path.
            return Client.SendAsync<object>("POST", "api/project/" + Client.Path(id) + "/testdevice", newDevice, customHeaders, cancellationToken, typeof(ProjectTestDeviceResponse));
        }

        public Task<HttpOperationResponse<object>> GetTestDeviceByIdWithHttpMessagesAsync(int id, int testDeviceId, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // For id 7 and testDeviceId 3 the path is api/project/ + Client.Path(7) + /testdevice/
            // + Client.Path(3); the project id comes first.
            return Client.SendAsync<object>("GET", "api/project/" + Client.Path(id) + "/testdevice/" + Client.Path(testDeviceId), null, customHeaders, cancellationToken, typeof(ProjectTestDeviceResponse));
        }

        public Task<HttpOperationResponse<object>> UpdateTestDeviceWithHttpMessagesAsync(int id, int testDeviceId, ProjectTestDeviceUpdateRequest deviceResponseChanges, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Same rule as AddProject: a null deviceResponseChanges is sent without validation,
            // and a non-null one must pass Validate before the PUT is issued.
            if (deviceResponseChanges != null)
            {
                deviceResponseChanges.Validate();
            }
            return Client.SendAsync<object>("PUT", "api/project/" + Client.Path(id) + "/testdevice/" + Client.Path(testDeviceId), deviceResponseChanges, customHeaders, cancellationToken, typeof(ProjectTestDeviceResponse));
        }

        public Task<HttpOperationResponse<object>> DeleteTestDeviceWithHttpMessagesAsync(int id, int testDeviceId, ConfirmOption options, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The ConfirmOption is sent as the body of the DELETE, and no reply model is named.
            return Client.SendAsync<object>("DELETE", "api/project/" + Client.Path(id) + "/testdevice/" + Client.Path(testDeviceId), options, customHeaders, cancellationToken);
        }

        public Task<HttpOperationResponse<object>> GetLabelsWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Lists labels with IList<ProjectDataLabel> as the named model; the single-label calls
            // below name one ProjectDataLabel.
            return Client.SendAsync<object>("GET", "api/project/" + Client.Path(id) + "/label", null, customHeaders, cancellationToken, typeof(IList<ProjectDataLabel>));
        }

        public Task<HttpOperationResponse<object>> AddLabelWithHttpMessagesAsync(int id, ProjectDataLabelAddRequest labelToAdd, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (labelToAdd != null)
            {
                // Among nested resources only labels and test devices get this check before
                // sending; test and scenario bodies are never validated in this class.
                labelToAdd.Validate();
            }
            return Client.SendAsync<object>("POST", "api/project/" + Client.Path(id) + "/label", labelToAdd, customHeaders, cancellationToken, typeof(ProjectDataLabel));
        }

        public Task<HttpOperationResponse<object>> GetLabelByIdWithHttpMessagesAsync(int id, int labelId, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Client.SendAsync<object>("GET", "api/project/" + Client.Path(id) + "/label/" + Client.Path(labelId), null, customHeaders, cancellationToken, typeof(ProjectDataLabel));
        }

        public Task<HttpOperationResponse<object>> UpdateLabelWithHttpMessagesAsync(int id, int labelId, ProjectDataLabelUpdateRequest labelUpdate, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (labelUpdate != null)
            {
                labelUpdate.Validate();
            }
            return Client.SendAsync<object>("PUT", "api/project/" + Client.Path(id) + "/label/" + Client.Path(labelId), labelUpdate, customHeaders, cancellationToken, typeof(ProjectDataLabel));
        }

        public Task<HttpOperationResponse<string>> DeleteLabelWithHttpMessagesAsync(int id, int labelId, ConfirmOption options, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Declared with a string result, so SendAsync<string> is used and no Type argument is
            // passed; the ConfirmOption goes as the DELETE body.
            return Client.SendAsync<string>("DELETE", "api/project/" + Client.Path(id) + "/label/" + Client.Path(labelId), options, customHeaders, cancellationToken);
        }

        public Task<HttpOperationResponse<object>> GetTestWithHttpMessagesAsync(int id, int testId, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Client.SendAsync<object>("GET", "api/project/" + Client.Path(id) + "/test/" + Client.Path(testId), null, customHeaders, cancellationToken, typeof(TestSummaryResponse));
        }

        public Task<HttpOperationResponse<object>> UpdateTestWithHttpMessagesAsync(int id, int testId, TestUpdateRequest updateRequest, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The TestUpdateRequest body is sent without a Validate call, unlike the label and
            // test-device updates.
            return Client.SendAsync<object>("PUT", "api/project/" + Client.Path(id) + "/test/" + Client.Path(testId), updateRequest, customHeaders, cancellationToken, typeof(TestSummaryResponse));
        }

        public Task<HttpOperationResponse<string>> DeleteTestWithHttpMessagesAsync(int id, int testId, ConfirmOption option, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The same string-typed DELETE as DeleteLabel, with the ConfirmOption parameter named
            // option here rather than options.
            return Client.SendAsync<string>("DELETE", "api/project/" + Client.Path(id) + "/test/" + Client.Path(testId), option, customHeaders, cancellationToken);
        }

        public Task<HttpOperationResponse<IList<TestSummaryResponse>>> GetTestsWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The generic argument itself is IList<TestSummaryResponse>, so no Type argument is
            // needed; the other test calls declare object and pass typeof(TestSummaryResponse).
            return Client.SendAsync<IList<TestSummaryResponse>>("GET", "api/project/" + Client.Path(id) + "/test", null, customHeaders, cancellationToken);
        }

        public Task<HttpOperationResponse<object>> AddTestWithHttpMessagesAsync(int id, TestAddRequest addTest, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // AddTest posts to the project's /test collection without validating addTest.
            return Client.SendAsync<object>("POST", "api/project/" + Client.Path(id) + "/test", addTest, customHeaders, cancellationToken, typeof(TestSummaryResponse));
        }

        public Task<HttpOperationResponse<object>> GetScenariosWithHttpMessagesAsync(int id, int testId, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Scenario paths append /scenario to the test path; none of the four scenario
            // operations passes a Type argument, so no reply model is named for them.
            return Client.SendAsync<object>("GET", "api/project/" + Client.Path(id) + "/test/" + Client.Path(testId) + "/scenario", null, customHeaders, cancellationToken);
        }

        public Task<HttpOperationResponse<object>> AddScenarioWithHttpMessagesAsync(int id, int testId, ScenarioAddRequest addScenario, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Client.SendAsync<object>("POST", "api/project/" + Client.Path(id) + "/test/" + Client.Path(testId) + "/scenario", addScenario, customHeaders, cancellationToken);
        }

        public Task<HttpOperationResponse<object>> UpdateScenarioWithHttpMessagesAsync(int id, int testId, int scenarioId, ScenarioUpdateRequest scenarioUpdate, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // For ids 1, 2 and 3 the path is api/project/ + Path(1) + /test/ + Path(2) +
            // /scenario/ + Path(3); scenarioUpdate is sent without validation.
            return Client.SendAsync<object>("PUT", "api/project/" + Client.Path(id) + "/test/" + Client.Path(testId) + "/scenario/" + Client.Path(scenarioId), scenarioUpdate, customHeaders, cancellationToken);
        }

        public Task<HttpOperationResponse<object>> DeleteScenarioWithHttpMessagesAsync(int id, int testId, int scenarioId, ConfirmOption options, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The ConfirmOption is the DELETE body and the result is object, whereas label and
            // test deletes return string.
            return Client.SendAsync<object>("DELETE", "api/project/" + Client.Path(id) + "/test/" + Client.Path(testId) + "/scenario/" + Client.Path(scenarioId), options, customHeaders, cancellationToken);
        }

        public Task<HttpOperationResponse<object>> GetProjectReportsWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Reports are read from the project's /report path, with IList<ProjectReport> named as
            // the model.
            return Client.SendAsync<object>("GET", "api/project/" + Client.Path(id) + "/report", null, customHeaders, cancellationToken, typeof(IList<ProjectReport>));
        }
    }
}
