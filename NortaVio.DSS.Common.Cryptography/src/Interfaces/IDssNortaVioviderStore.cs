/*
 * Contract for the store of provider records, their groups and provider types, with create, update
 * and delete for groups and records. The manager passes it to DssNortaVioviderDataManager.
 */
namespace NortaVio.DSS.Common.Cryptography.Interfaces
{
    using System;
    using System.Collections.Generic;
    using NortaVio.DSS.Common.Cryptography.Entities;

    /// <summary>
    /// Хранилище записей о криптопровайдерах, их группах и типах.
    /// </summary>
    public interface IDssNortaVioviderStore : IDisposable
    {
        IEnumerable<NortaVioviderType> ProviderTypes { get; }
        IEnumerable<Group> Groups { get; }
        IEnumerable<NortaViovider> NortaVioviders { get; }
        /// <summary>
        /// Providers are listed by group Guid, while types are looked up by an int id.
        /// </summary>
        IEnumerable<NortaViovider> GetNortaViovidersInGroup(Guid groupId);
        Group GetGroupById(Guid groupId);
        NortaVioviderType GetTypeById(int typeId);
        void Create(Group group);
        void Create(NortaViovider nortaViovider);
        void Update(NortaViovider nortaViovider);
        void Delete(Group group);
        void Delete(NortaViovider nortaViovider);
    }
}
