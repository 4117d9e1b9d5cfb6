/*
 * Persistence contract for identity groups: a queryable set, create, remove and update, and
 * lookups by id or by name. The name lookup takes both the name and the identity provider id.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace NortaVio.DSS.Identity
{
    public interface IIdentityGroupStore<TIdentityGroup> : IDisposable where TIdentityGroup : class, IIdentityGroup
    {
        IQueryable<TIdentityGroup> IdentityGroups { get; }
        Task CreateAsync(TIdentityGroup group);
        Task RemoveAsync(TIdentityGroup group);
        Task UpdateAsync(TIdentityGroup group);

        TIdentityGroup FindById(int id);
        Task<TIdentityGroup> FindByIdAsync(int id);

        TIdentityGroup FindByName(string name, int idpId);
        Task<TIdentityGroup> FindByNameAsync(string name, int idpId);
    }
}
