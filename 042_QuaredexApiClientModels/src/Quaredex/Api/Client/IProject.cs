/*
 * Declares the project operations that Project implements: search, details, add and delete of
 * projects, a scenario refresh, nested get, add, update and delete calls for test devices, labels,
 * tests and scenarios, and a report listing. Nested resources take the project id first and then
 * the child id, in that order; scenario update and delete need three ids. Every method ends with
 * optional headers and a cancellation token.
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
    /// </summary>
    public partial interface IProject
    {
        /// <summary>
        /// Search takes its criteria as one ProjectFindRequest body rather than as separate
        /// parameters.
        /// </summary>
        Task<HttpOperationResponse<object>> SearchProjectsWithHttpMessagesAsync(ProjectFindRequest requestParams, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Returns object; the details model is named only inside the implementation.
        /// </summary>
        Task<HttpOperationResponse<object>> GetProjectDetailsWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Deleting a whole project takes no ConfirmOption, whereas deletes of test devices,
        /// labels, tests and scenarios each require one.
        /// </summary>
        Task<HttpOperationResponse<object>> DeleteProjectWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> AddProjectWithHttpMessagesAsync(ProjectCreateRequest projectInfo, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Refresh takes only the project id, with no test or scenario id.
        /// </summary>
        Task<HttpOperationResponse<object>> RefreshProjectScenarioWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> GetTestDevicesWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Adding a test device takes the parent project id and a ProjectTestDeviceAddRequest body;
        /// the new device's id is not a parameter.
        /// </summary>
        Task<HttpOperationResponse<object>> AddTestDeviceWithHttpMessagesAsync(int id, ProjectTestDeviceAddRequest newDevice, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> GetTestDeviceByIdWithHttpMessagesAsync(int id, int testDeviceId, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Parameter order is project id, then test-device id, then the changes; swapping the two
        /// int ids still compiles but addresses a different resource.
        /// </summary>
        Task<HttpOperationResponse<object>> UpdateTestDeviceWithHttpMessagesAsync(int id, int testDeviceId, ProjectTestDeviceUpdateRequest deviceResponseChanges, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> DeleteTestDeviceWithHttpMessagesAsync(int id, int testDeviceId, ConfirmOption options, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> GetLabelsWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> AddLabelWithHttpMessagesAsync(int id, ProjectDataLabelAddRequest labelToAdd, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> GetLabelByIdWithHttpMessagesAsync(int id, int labelId, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> UpdateLabelWithHttpMessagesAsync(int id, int labelId, ProjectDataLabelUpdateRequest labelUpdate, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Label and test deletes declare a string result while the other deletes declare object;
        /// changing either alters the public signature.
        /// </summary>
        Task<HttpOperationResponse<string>> DeleteLabelWithHttpMessagesAsync(int id, int labelId, ConfirmOption options, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> GetTestWithHttpMessagesAsync(int id, int testId, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> UpdateTestWithHttpMessagesAsync(int id, int testId, TestUpdateRequest updateRequest, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<string>> DeleteTestWithHttpMessagesAsync(int id, int testId, ConfirmOption option, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// GetTests is the only listing typed in its signature, as a list of TestSummaryResponse;
        /// the single-test get and the add return object.
        /// </summary>
        Task<HttpOperationResponse<IList<TestSummaryResponse>>> GetTestsWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> AddTestWithHttpMessagesAsync(int id, TestAddRequest addTest, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Scenario operations nest under a test, so they take the project id and the test id;
        /// update and delete add the scenario id as a third int.
        /// </summary>
        Task<HttpOperationResponse<object>> GetScenariosWithHttpMessagesAsync(int id, int testId, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> AddScenarioWithHttpMessagesAsync(int id, int testId, ScenarioAddRequest addScenario, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> UpdateScenarioWithHttpMessagesAsync(int id, int testId, int scenarioId, ScenarioUpdateRequest scenarioUpdate, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> DeleteScenarioWithHttpMessagesAsync(int id, int testId, int scenarioId, ConfirmOption options, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Reports are listed per project id, with no child id.
        /// </summary>
        Task<HttpOperationResponse<object>> GetProjectReportsWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));
    }
}
