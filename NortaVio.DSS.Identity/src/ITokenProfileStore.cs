/*
 * Synchronous store for token profiles: a queryable set, lookup by integer id, create and remove.
 */
using System;
using System.Linq;

namespace NortaVio.DSS.Identity
{
    public interface ITokenProfileStore<TTokenProfile> : IDisposable where TTokenProfile : class, ITokenProfile
    {
        IQueryable<TTokenProfile> TokenProfiles { get; }
        TTokenProfile FindById(int id);
        void Create(TTokenProfile tokenProfile);
        void Remove(TTokenProfile tokenProfile);
    }
}
