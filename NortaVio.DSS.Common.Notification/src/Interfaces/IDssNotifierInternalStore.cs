/*
 * Declares the storage contract for notification settings: six queryable sets, lookups by
 * identifier for notifier types, plugins and plugin types, and create, delete and update
 * operations per entity kind. The operations are uneven: events have only Update, templates have
 * Create and Update, and notifier types and plugin types have no Update.
 */
using System;
using System.Linq;
using NortaVio.DSS.Common.Notification.Entities;

namespace NortaVio.DSS.Common.Notification.Interfaces
{
    /// <summary>
    /// Хранилище настроек внутреннего модуля оповещения (события и шаблоны в форме NotificationEvent/NotificationTemplate).
    /// </summary>
    public interface IDssNotifierInternalStore : IDisposable
    {
        IQueryable<NotificationEvent> Events { get; }
        IQueryable<NotificationTemplate> FormatterTemplates { get; }
        IQueryable<Notifier> Notifiers { get; }
        IQueryable<NotifierType> NotifierTypes { get; }
        IQueryable<Plugin> Plugins { get; }
        IQueryable<PluginType> PluginTypes { get; }

        NotifierType GetNotifierTypeById(int typeId);
        Plugin GetPluginByID(int pluginId);
        PluginType GetPluginTypeById(int typeId);

        /// <summary>
        /// Creating a notifier, notifier type, plugin or plugin type returns an int, whereas
        /// creating a template returns nothing.
        /// </summary>
        int Create(Notifier entity);
        int Create(NotifierType entity);
        int Create(Plugin entity);
        int Create(PluginType entity);
        void Create(NotificationTemplate entity);

        void Delete(Notifier entity);
        void Delete(NotifierType entity);
        void Delete(Plugin entity);
        void Delete(PluginType entity);

        void Update(Notifier entity);
        void Update(Plugin entity);
        void Update(NotificationEvent entity);
        void Update(NotificationTemplate entity);
    }
}
