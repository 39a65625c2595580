using System;
using System.Collections.Generic;

namespace Quaredex.DTO
{
    /// <summary>
    /// Contract for product roles and their user associations. Users can be named by id, name or
    /// provider key, and products by id or name. A role is a Delete target only after its users are
    /// removed with DeleteAllUserRoles.
    /// </summary>
    public interface IRolesRepository
    {
        /// <summary>
        /// Associate user(s) with role(s). Alternatively, user and product info can be omitted and each role record can contain the user association information, including namely ProductId for the product it's associated with,
        /// UserName and/or UserId, and UserProviderKey for the (des)ignated user for the role.
        /// If not specifying the details of the user(s) within the role objects, then use the (optional) userId/userName/userProviderKey parameters here to specify user(s) but be sure to enumerate all the roles for which 
        /// the users should be added.
        /// </summary>
        /// <param name="userId">system-generated user identification number. OPTIONAL. Can be set per role object instead of here.</param>
        /// <param name="userName">The user-defined unique name of the user being added. OPTIONAL. Can be set per role object instead of here.</param>
        /// <param name="userProviderKey">Provides added uniqueness to the user Id and user name. OPTIONAL. Can be set per role object instead of here.</param>
        /// <param name="productId">system-generated product identification number. OPTIONAL. Can be set per role object instead of here.</param>
        /// <param name="productName">user-defined unique name of the product. OPTIONAL. Can be set per role object instead of here.</param>
        /// <param name="roles">System-defined role Ids for which the users should be associated. Cannot be null.</param>
        /// <param name="roleNames">Mutually exclusive input style from the roles parameter. 
        /// This takes a list of role names. Optionally, set it to null and use the roles array parameter instead.
        /// </param>
        void AddUserRoles(int? userId, string userName, Guid? userProviderKey, int? productId, string productName, int[] roles, string[] roleNames);

        /// <summary>
        /// Unassociate user(s) from role(s). All parameters are optional and typically only the userProviderKey or (userId or userName) are expected if using the roleName or roles to specify the aforementioned.
        /// </summary>
        /// <param name="userId">system-generated user identification number. OPTIONAL.</param>
        /// <param name="userName">The user-defined unique name of the user being added. OPTIONAL.</param>
        /// <param name="userProviderKey">Provides added uniqueness to the user Id and user name. OPTIONAL.</param>
        /// <param name="productId">system-generated product identification number. OPTIONAL.</param>
        /// <param name="productName">user-defined unique name of the product. OPTIONAL.</param>
        /// <param name="roles">System-defined role Ids for which the users should be removed. Cannot be null.</param>
        /// <param name="roleNames">Mutually exclusive input style from the roles parameter. 
        /// This takes a list of role names. Optionally, set it to null and use the roles array parameter instead.
        /// </param>
        void DeleteUserRoles(int? userId, string userName, Guid? userProviderKey, int? productId, string productName, int[] roles, string[] roleNames);

        /// <summary>
        /// Bulk unassociate (remove for real) all user associations of this role. Required if you wish to delete the role.
        /// </summary>
        /// <param name="userId">Optional user Id. If not provided then all users who have this role are considered for removal.</param>
        /// <param name="userName">Optional user name. If not provided then all users who have this role are considered for removal.</param>
        /// <param name="userProviderKey">Optional user provider key. If not provided then all users who have this role are considered for removal.</param>
        /// <param name="productId">Optional product Id. If not provided then all roles and the users therein for the user(s) who have this role are considered for removal.</param>
        /// <param name="productName">OPtional product name. If not provided then all roles and the users therein for the user(s) who have this role are considered for removal.</param>
        void DeleteAllUserRoles(int? userId, string userName, Guid? userProviderKey, int? productId, string productName);

        /// <summary>
        /// Method to delete a role from the database. The role should not have any users within it at the time.
        /// </summary>
        /// <param name="roleId">The system-generated role Id to delete. Cannot be null</param>
        bool Delete(int roleId);

        /// <summary>
        /// Method to retrieve the role by the system-generated role Id.
        /// </summary>
        /// <param name="roleId">The system-generated role Id to retrieve.</param>
        /// <returns>A role or null if a role is not found with the provided Id.</returns>
        ProductRole GetById(int roleId);

        /// <summary>
        /// Method to search for any roles in the system for a give product. The roles returned will have all their users attached to the role.
        /// </summary>
        /// <param name="productId">The system-generated identifier for a product. Cannot be null.</param>
        /// <returns>A list of roles in the system for the product or an empty list if there were no roles for the given product.</returns>
        List<ProductRole> GetByProductId(int productId);

        /// <summary>
        /// Method that returns roles for the user.
        /// </summary>
        /// <param name="userId">system-generated user identification number.</param>
        /// <param name="userName">The user-defined unique name of the user being added.</param>
        /// <param name="userProviderKey">Provides added uniqueness to the user Id and user name.</param>
        /// <param name="productId">system-generated product identification number.</param>
        /// <param name="productName">user-defined unique name of the product.</param>
        /// <returns>The list of user roles</returns>
        List<ProductRole> GetForUser(int? userId, string userName, Guid? userProviderKey, int? productId, string productName);
        /// <summary>
        /// Method to insert a new role into the database.
        /// </summary>
        /// <param name="productId">Required. The system-generated product Id.</param>
        /// <param name="name">Required. Role name. This is unique within the scope of the product.</param>
        /// <param name="description">An optioanl description.</param>
        /// <returns>The new system-generated role Id.</returns>
        int Insert(int productId, string name, string description);

        /// <summary>
        /// This method updates the role name (unique within the product scope), and description.
        /// </summary>
        /// <param name="roleId">This private key is retrieved by searching for your role. Cannot be null.</param>
        /// <param name="name">The new name of the role, which must be unique within the product scope. Cannot be null</param>
        /// <param name="description">The description. Can be null.</param>
        void Update(int roleId, string name, string description);
        /// <summary>
        /// method to get user information(s) with a particular role
        /// </summary>
        /// <param name="roleId">the role id</param>
        /// <param name="usernameToMatch">optional user name to match, if provided its returns user information(s) else all users</param>
        List<Account> GetUsersByRole(int roleId, string usernameToMatch);

        /// <summary>
        /// Method for searching product roles.
        /// </summary>
        /// <param name="searchName">Optional search pattern. Use with database command parameters for security measures</param>
        /// <param name="productId">Optional product Id to match.</param>
        /// <param name="orgId">Optional organization Id to match.</param>
        List<ProductRole> Search(string searchName, int? productId, int? orgId);
    }
}
