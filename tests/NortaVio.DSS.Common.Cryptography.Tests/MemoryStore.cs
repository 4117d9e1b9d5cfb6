/*
 * Keeps provider types, groups and providers in three public lists that tests can fill or inspect
 * directly, and serves them through the store interface. The enumerable properties return those
 * lists themselves, lookups search them with LINQ, Create and Delete add or remove items, and
 * Dispose only sets a flag that a test can check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaVio.DSS.Common.Cryptography.Entities;
using NortaVio.DSS.Common.Cryptography.Interfaces;

namespace NortaVio.DSS.Common.Cryptography.Tests
{
    /// <summary>Хранилище записей в памяти для проверок менеджера данных.</summary>
    internal sealed class MemoryStore : IDssNortaVioviderStore
    {
        public readonly List<NortaVioviderType> Types = new List<NortaVioviderType>();
        public readonly List<Group> GroupList = new List<Group>();
        public readonly List<NortaViovider> Providers = new List<NortaViovider>();
        public bool Disposed;

        public IEnumerable<NortaVioviderType> ProviderTypes => Types;
        public IEnumerable<Group> Groups => GroupList;
        public IEnumerable<NortaViovider> NortaVioviders => Providers;
        public IEnumerable<NortaViovider> GetNortaViovidersInGroup(Guid groupId) => Providers.Where(p => p.GroupID == groupId);
        /// <summary>
        /// First throws InvalidOperationException when no group has the id, and GetTypeById does
        /// the same for types, rather than returning null.
        /// </summary>
        public Group GetGroupById(Guid groupId) => GroupList.First(g => g.ID == groupId);
        public NortaVioviderType GetTypeById(int typeId) => Types.First(t => t.ID == typeId);
        public void Create(Group group) => GroupList.Add(group);
        public void Create(NortaViovider provider) => Providers.Add(provider);
        public void Update(NortaViovider provider) { }
        public void Delete(Group group) => GroupList.Remove(group);
        public void Delete(NortaViovider provider) => Providers.Remove(provider);
        public void Dispose() => Disposed = true;
    }
}
