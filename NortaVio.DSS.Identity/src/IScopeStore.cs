/*
 * Persistence contract for scopes looked up by name, passed as scopeUri; create, delete and update
 * each come in synchronous and asynchronous forms.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace NortaVio.DSS.Identity
{
    public interface IScopeStore<TScope> : IDisposable where TScope : class, IScope
    {
        IQueryable<TScope> Scopes { get; }
        Task<TScope> FindByNameAsync(string scopeUri);
        TScope FindByName(string scopeUri);
        Task CreateAsync(TScope scope);
        void Create(TScope scope);
        Task DeleteAsync(TScope scope);
        void Delete(TScope scope);
        void Update(TScope scope);
        Task UpdateAsync(TScope scope);
    }
}
