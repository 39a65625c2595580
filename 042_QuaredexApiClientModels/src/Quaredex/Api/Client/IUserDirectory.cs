/*
 * Declares user-account operations: a product-role listing typed as a list of ProductRoleSummary,
 * a listing of all accounts, add, get, update and delete of one account, creation of report and
 * Azure user names, a password save, and a lookup by principal name. Accounts are addressed by an
 * int id except in that last lookup, which takes a string upn.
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
    /// </summary>
    public partial interface IUserDirectory
    {
        Task<HttpOperationResponse<IList<ProductRoleSummary>>> GetProductRolesWithHttpMessagesAsync(Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> GetAllWithHttpMessagesAsync(Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// orgId is optional and nullable, defaulting to null; it is the only optional parameter in
        /// this interface besides the headers and the token.
        /// </summary>
        Task<HttpOperationResponse<object>> AddUserAccountWithHttpMessagesAsync(UserAccountAddRequest newAccount, int? orgId = default(int?), Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> GetUserWithHttpMessagesAsync(int userId, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> UpdateUserAccountWithHttpMessagesAsync(int id, UserAccountUpdateRequest accountUpdates, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Delete requires a ConfirmOption; no other account call takes one.
        /// </summary>
        Task<HttpOperationResponse<object>> DeleteUserAccountWithHttpMessagesAsync(int id, ConfirmOption options, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> CreateReportUsernameWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> CreateAzureUsernameWithHttpMessagesAsync(int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// SavePassword takes the account id and a UserProfileChangePassword body; like every
        /// method here except GetProductRoles, its result is declared as object.
        /// </summary>
        Task<HttpOperationResponse<object>> SavePasswordWithHttpMessagesAsync(int id, UserProfileChangePassword passwords, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<object>> GetUserQuaredexInfoWithHttpMessagesAsync(string upn, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));
    }
}
