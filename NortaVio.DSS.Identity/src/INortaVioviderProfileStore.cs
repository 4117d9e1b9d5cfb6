/*
 * Synchronous store for profile entities of any class type, keyed by Guid, offering query, find,
 * create and delete by id.
 */
using System;
using System.Linq;

namespace NortaVio.DSS.Identity
{
    public interface INortaVioviderProfileStore<TNortaVioviderProfile> : IDisposable where TNortaVioviderProfile : class
    {
        IQueryable<TNortaVioviderProfile> NortaVioviderProfiles { get; }
        TNortaVioviderProfile FindById(Guid id);
        void Create(TNortaVioviderProfile nortaViofile);
        void Delete(Guid nortaViofile);
    }
}
