/*
 * Sends the user-account calls of the directory through the shared QuaredexBaseApi. Each method
 * only chooses an HTTP verb, a route built with Client.Path, an optional body and the type the
 * reply is read as, then returns the Task from Client.SendAsync. Most methods use T of object, so
 * a 400 reply comes back as a ServerValidationError rather than an exception, and a bodyType of
 * AccountIdentity, where one is passed, decides how a success reply is read.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Rest;
using Quaredex.Api.Client.Models;

namespace Quaredex.Api.Client
{
    /// <summary>
    /// Operations on the user accounts of the directory.
    /// Each operation sends one request through QuaredexBaseApi.SendAsync.
    /// </summary>
    public partial class UserDirectory : IServiceOperations<QuaredexBaseApi>, IUserDirectory
    {
        public UserDirectory(QuaredexBaseApi client)
        {
            // Every call goes through this client, so its BaseUri, credentials and serializer
            // settings apply to each request.
            Client = client;
        }

        public QuaredexBaseApi Client { get; private set; }

        public Task<HttpOperationResponse<IList<ProductRoleSummary>>> GetProductRolesWithHttpMessagesAsync(Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // T is a typed list, so a 400 reply throws like any other non-2xx status.
            return Client.SendAsync<IList<ProductRoleSummary>>("GET", "api/userdirectory/productroles", null, customHeaders, cancellationToken);
        }

        public Task<HttpOperationResponse<object>> GetAllWithHttpMessagesAsync(Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // No bodyType is given, so a success reply is read into the JSON library's general
            // object form.
            return Client.SendAsync<object>("GET", "api/userdirectory", null, customHeaders, cancellationToken);
        }

        public Task<HttpOperationResponse<object>> AddUserAccountWithHttpMessagesAsync(UserAccountAddRequest newAccount, int? orgId = default(int?), Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The query string is added only when orgId has a value: orgId 7 gives
            // api/userdirectory?orgId=7, and null gives api/userdirectory.
            return Client.SendAsync<object>("POST", "api/userdirectory" + (orgId != null ? "?orgId=" + Client.Path(orgId) : ""), newAccount, customHeaders, cancellationToken, typeof(AccountIdentity));
        }

        public Task<HttpOperationResponse<object>> GetUserWithHttpMessagesAsync(int userId, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The int id goes through Path, so 12 gives the route api/userdirectory/12.
            return Client.SendAsync<object>("GET", "api/userdirectory/" + Client.Path(userId), null, customHeaders, cancellationToken, typeof(AccountIdentity));
        }

        public Task<HttpOperationResponse<object>> UpdateUserAccountWithHttpMessagesAsync(int id, UserAccountUpdateRequest accountUpdates, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Client.SendAsync<object>("PUT", "api/userdirectory/" + Client.Path(id), accountUpdates, customHeaders, cancellationToken, typeof(AccountIdentity));
        }

        public Task<HttpOperationResponse<object>> DeleteUserAccountWithHttpMessagesAsync(int id, ConfirmOption options, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The confirmation options travel as the JSON body of the DELETE request.
            return Client.SendAsync<object>("DELETE", "api/userdirectory/" + Client.Path(id), options, customHeaders, cancellationToken);
        }

        public Task<HttpOperationResponse<object>> CreateReportUsernameWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // No body is sent and no bodyType is given, so a success reply is read into the
            // general object form.
            return Client.SendAsync<object>("POST", "api/userdirectory/" + Client.Path(id) + "/reportusername", null, customHeaders, cancellationToken);
        }

        public Task<HttpOperationResponse<object>> CreateAzureUsernameWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Client.SendAsync<object>("POST", "api/userdirectory/" + Client.Path(id) + "/azureusername", null, customHeaders, cancellationToken);
        }

        public Task<HttpOperationResponse<object>> SavePasswordWithHttpMessagesAsync(int id, UserProfileChangePassword passwords, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The password pair is sent as the JSON body of a PUT to the account's password route.
            return Client.SendAsync<object>("PUT", "api/userdirectory/" + Client.Path(id) + "/password", passwords, customHeaders, cancellationToken);
        }

        public Task<HttpOperationResponse<object>> GetUserQuaredexInfoWithHttpMessagesAsync(string upn, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The upn is escaped by Path before being joined to the info route, so characters such
            // as @ are sent percent-encoded.
            return Client.SendAsync<object>("GET", "api/userdirectory/info/" + Client.Path(upn), null, customHeaders, cancellationToken, typeof(AccountIdentity));
        }
    }
}
