/*
 * Exposes plugin types for querying, looks one up by id, and supports create and delete; unlike
 * the other stores here it is not IDisposable.
 */
using NortaVio.DSS.Common.Notification.Entities;
using System.Linq;

namespace NortaVio.DSS.Common.Notification.Interfaces
{
    public interface IPluginTypeStore
    {
        IQueryable<PluginType> PluginTypes
        {
            get;
        }
        PluginType GetPluginTypeById(int typeId);


        int Create(PluginType entity);
        void Delete(PluginType entity);

    }
}
