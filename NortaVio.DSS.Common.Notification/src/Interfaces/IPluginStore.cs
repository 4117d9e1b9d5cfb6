/*
 * Exposes plugins for querying, looks one up by integer id, and supports create, delete and
 * update; Create returns an int; implementations are disposable.
 */
using NortaVio.DSS.Common.Notification.Entities;
using System;
using System.Linq;

namespace NortaVio.DSS.Common.Notification.Interfaces
{
    public interface IPluginStore : IDisposable
    {
        IQueryable<Plugin> Plugins
        {
            get;
        }
        Plugin GetPluginByID(int pluginId);


        int Create(Plugin entity);
        void Delete(Plugin entity);
        void Update(Plugin entity);      
    }
}
