using System.Collections.Generic;

namespace Quaredex.DTO
{
    /// <summary>
    /// The functionality related to organizations in the database.
    /// </summary>
    public interface IOrganizationRepository
    {
        /// <summary>
        /// method to delete an organization from the data stores.
        /// </summary>
        /// <param name="orgId">optional organization id.</param>
        /// <returns>Returns true if deleted else throws error if there are downstream references preventing the deletion.</returns>
        bool Delete(int orgId);

        /// <summary>
        /// Method for retrieving an organization by its system-generated Id.
        /// </summary>
        /// <param name="id">This id is unique among all organizations and system generated.</param>
        /// <returns>An organization or null if a record with the provided id does not exist.</returns>
        Organization GetById(int id);

        /// <summary>
        /// Method for retrieving an organization by its unique name.
        /// </summary>
        /// <param name="orgName">The unique name.</param>
        /// <returns>An organization or null if a record with the provided name does not exist.</returns>
        Organization GetByName(string orgName);

        /// <summary>
        /// Api to get user information(s) of a particular organization.
        /// </summary>
        /// <param name="orgId">the organization id</param>
        /// <returns>a list of user information(s)</returns>    
        List<Account> GetUsers(int orgId);

        /// <summary>
        /// Method for creating an organization.
        /// </summary>
        /// <param name="name">Required. The name must be unique.</param>
        /// <param name="parentId">Optional. If provided it should refer to valid parent Id of an organization.</param>
        /// <returns>The system-generated, unique auto-incrementing Id of the organization that was created.</returns>
        int Insert(string name, int? parentId);

        /// <summary>
        /// Method for retrieving organizations that match the provided search tems.
        /// </summary>
        /// <param name="searchName">Optional string to apply search pattern to name.</param>
        /// <param name="matchWholeWord">Optional indication to and whole word matches or use a wildcard search. The <paramref name="searchName"/> is regarded as case-insensitive both by default and when whole word match is enabled.</param>
        /// <param name="parentId">Optional parent organization ID.</param>
        /// <param name="parentName">Optional parent name. This is a unique name within the parent scope of the organization.</param>
        /// <returns>List of organizations matching the criteria.</returns>
        List<Organization> Search(string searchName = null, bool matchWholeWord = false, int parentId = 0, string parentName = null);

        /// <summary>
        /// Method for updating an Organization record.
        /// </summary>
        /// <param name="orgId">This is the system-generated Id that is unique among all organizations. Cannot be null.</param>
        /// <param name="name">New name is unique among the same scopes as the parent organization and optionally should not conflict with any organizations with the same name containing this organization among its hierarchy of parents. So organizations that are siblings and parents and their parents and so on should have unique names as well as any child-organizations to any of the aforementioned. If not provided, no changes are made.</param>
        void Update(int orgId, string name);
    }
}
