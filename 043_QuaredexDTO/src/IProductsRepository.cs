/*
 * Declares product lookup by name or id, and product creation returning an int.
 */
using System.Collections.Generic;

namespace Quaredex.DTO
{
    public interface IProductsRepository
    {
        List<Product> Find(string searchName);
        Product GetById(int id);
        int Insert(string name);
    }
}
