/*
 * Persistence contract for authentication methods: a queryable set plus create, update and delete,
 * and lookups by integer id or by type string, with the type lookup also offered synchronously.
 */
using System;
using System.Threading.Tasks;

namespace NortaVio.DSS.Identity
{
    public interface IAuthnMethodStore<TAuthnMethod> : IDisposable where TAuthnMethod : class, IAuthenticationMethod
    {
        System.Linq.IQueryable<TAuthnMethod> AuthnMethods { get;  }

        Task CreateAsync(TAuthnMethod authnMethod);
        Task UpdateAsync(TAuthnMethod authnMethod);
        Task DeleteAsync(TAuthnMethod authnMethod);

        Task<TAuthnMethod> FindByIdAsync(int id);
        Task<TAuthnMethod> FindByTypeAsync(string type);
        TAuthnMethod FindByType(string type);
    }
}
