/*
 * Declares how product features are stored, linked to roles and looked up, including the features
 * a user has for a product and the accounts that hold a given feature.
 */
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Quaredex.DTO
{
    public interface IFeaturesRepository
    {
        void AddToRole(int roleId, int featureId);
        bool Delete(int featureId);
        void DeleteFromRole(int roleId, int featureId);
        ProductFeature GetById(int featureId);
        List<ProductFeature> GetByProductId(int productId);
        List<ProductFeature> GetByRoleId(int roleId);
        int Insert(int productId, string name, string description);
        bool Update(int featureId, string name, string description);
        List<ProductFeature> GetForUser(int? userId, string userName, string productName);
        List<Account> FindUsers(int featureId, string usernameToMatch);
    }
}
