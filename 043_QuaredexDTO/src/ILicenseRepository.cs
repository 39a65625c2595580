using System.Collections.Generic;

namespace Quaredex.DTO
{
    /// <summary>
    /// The functionality related to organization product licenses.
    /// </summary>
    public interface ILicenseRepository
    {
        /// <summary>
        /// method to search for organization product licenses in the data stores.
        /// </summary>
        /// <param name="productId">optional product ID.</param>
        /// <param name="productName">optional product Name.</param>
        /// <param name="orgId">optional organization ID.</param>
        /// <param name="orgName">optional organization name.</param>
        /// <returns>List of organization product licenses that match the input parameters.</returns>
        List<OrganizationProductLicense> FindLicenses(int? productId = null, string productName = null, int? orgId = null, string orgName = null);

        /// <summary>
        /// method to get an organization product license by its Id.
        /// </summary>
        /// <param name="licenseId">This system-generated id is unique among the License Repository and is not specific to an organization. Is not null</param>
        /// <returns>An organization product license or null if the id is not found in the repository.</returns>
        OrganizationProductLicense GetById(int licenseId);

        /// <summary>
        /// method to insert an organization product license into data store.
        /// </summary>
        /// <param name="productId">optional product Id.  or productName.</param>
        /// <param name="productName">optional product Id.  or productName.</param>
        /// <param name="orgId">optional organization Id.  or orgName.</param>
        /// <param name="orgName">optional organization Id.  or orgName.</param>
        /// <param name="description">optional description of the license.</param>
        /// <returns>Throws error if the organization product license was not created.</returns>
        int InsertLicense(int? productId = null, string productName = null, int? orgId = null, string orgName = null, string description = null);

        /// <summary>
        /// method to update the description of an organization product license.
        /// </summary>
        /// <param name="licenseId">The system-generated id of the license to be updated.</param>
        /// <param name="description">The new description of the license. Cannot be null.</param>
        /// <returns>returns true if document was successfully updated in data store. false if it did not exisit yet. throws error if there is any misconfiguration.</returns>
        bool UpdateLicense(int licenseId, string description);

        /// <summary>
        /// method to delete an organization product license from the data stores.
        /// </summary>
        /// <param name="licenseId">This system-generated id is unique among the License Repository and is not specific to an organization. Is not null</param>
        /// <param name="productId">This product Id is the unique id across all Products.  Cannot be null</param>
        /// <param name="productName">This product Name is not typically used since it is not unique across all Products, but can be used if needed.  Cannot be null</param>
        /// <param name="orgId">This organization Id is unique among the Organization Repository and is not specific to a product</param>
        /// <param name="orgName">This organization Name is not unique across the organization, but can be used if needed. Cannot be null</param>
        /// <returns>Returns true if the license was deleted.</returns>
        bool DeleteLicense(int? licenseId = null, int? productId = null, string productName = null, int? orgId = null, string orgName = null);
    }
}
