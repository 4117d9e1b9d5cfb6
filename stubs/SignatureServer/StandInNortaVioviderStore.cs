// Stand-in for the signature server's crypto-provider stores (EF6 tables NortaVioviders, Groups, NortaVioviderTypes),
// shared by the stand-ins of its assemblies: the tables of the context's stand-in database, changed in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using NortaVio.DSS.Common.Cryptography.Entities;
using NortaVio.DSS.Common.Cryptography.Interfaces;
using Newtonsoft.Json.Linq;

namespace NortaVio.DSS.Stubs.SignatureServer
{
    public abstract class NortaVioviderTablesStore : IDssNortaVioviderStore
    {
        private readonly List<NortaVioviderType> types;
        private readonly List<Group> groups;
        private readonly List<NortaViovider> providers;

        protected NortaVioviderTablesStore(System.Data.Entity.DbContext context)
        {
            JObject database = StandInDatabase.Open(context.Database.Connection.ConnectionString);
            types = StandInDatabase.Table<NortaVioviderType>(database, "NortaVioviderTypes");
            groups = StandInDatabase.Table<Group>(database, "Groups");
            providers = StandInDatabase.Table<NortaViovider>(database, "NortaVioviders");
            providers.ForEach(p => p.Group = groups.FirstOrDefault(g => g.ID == p.GroupID));
        }

        public IEnumerable<NortaVioviderType> ProviderTypes => types;
        public IEnumerable<Group> Groups => groups;
        public IEnumerable<NortaViovider> NortaVioviders => providers;
        public IEnumerable<NortaViovider> GetNortaViovidersInGroup(Guid groupId) => providers.Where(p => p.GroupID == groupId);
        public Group GetGroupById(Guid groupId) => groups.FirstOrDefault(g => g.ID == groupId);
        public NortaVioviderType GetTypeById(int typeId) => types.FirstOrDefault(t => t.ID == typeId);
        public void Create(Group group) => groups.Add(group);
        public void Create(NortaViovider nortaViovider) => providers.Add(nortaViovider);
        public void Update(NortaViovider nortaViovider)
        {
        }

        public void Delete(Group group) => groups.Remove(group);
        public void Delete(NortaViovider nortaViovider) => providers.Remove(nortaViovider);
        public void Dispose()
        {
        }
    }
}
