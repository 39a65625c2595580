/*
 * Declares the account and membership operations a storage back end must supply: password changes
 * and resets, user creation and deletion, lookups, searches and validation. Several members return
 * extra results through out parameters, such as the creation status and the total match count.
 */
using System;
using System.Collections.Generic;

namespace Quaredex.DTO
{
    public interface IAuthenticationRepository
    {
        bool ChangePassword(string userName, string oldPassword, string newPassword);
        bool ChangePasswordQuestionAndAnswer(string userName, string password, string newQuestion, string newAnswer);
        UserAccount CreateUser(CreateUserRequest request, out string status);
        bool DeleteUser(string userName, bool deleteAllRelatedData);
        int GetNumberOfUsersOnline();
        string GetPassword(string userName, string answer);
        UserAccount GetUser(int id, string userName, string email, Guid? providerKey, string organization, bool updateIsOnline);
        /// <summary>
        /// Here updateIsOnline defaults to true, while GetUser requires the caller to pass it.
        /// </summary>
        UserAccount LoginUserByEmailOrName(string nameOrEmail, bool updateIsOnline = true);
        string ResetPassword(string userName, string answer);
        List<UserAccount> SearchUsers(string userName, string email, string orgName, int orgId, out int totalResults);
        List<UserAccount> SearchUsers(string userName, string email, string orgName, int orgId, int pageIndex, int pageSize, out int totalResults);
        bool UnlockUser(string userName);
        void UpdateMembershipDetails(UpdateUserRequest user);
        bool ValidateUser(string userName, string password);
    }
}
