/*
 * Wraps the service's configuration, which is read through a file-based provider handed to the
 * base manager. The plugin, notifier, event and template properties each build a new EntitySet
 * from the loaded data on every read, so callers get a separate collection each time. The endpoint
 * manager is built once, on first read, from the endpoint section of the same data.
 */
using NortaVio.DSS.Common.Notification.Entities;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Utils.Configuration.Endpoints;
using System.Data.Linq;

namespace NortaVio.DSS.SmsProxy.Service.Configuration
{
    /// <summary>
    /// Менеджер конфигурации сервиса
    /// </summary>
    public class SmsServiceConfigurationManager : InstanceConfigurationManager<SmsServiceConfiguration>
    {
        #region Поля

        /// <summary>
        /// Created once in the constructor and handed back from GetConfigurationProvider, so the
        /// base manager reads from the file name given at construction.
        /// </summary>
        private readonly FileConfigurationProvider provider;

        /// <summary>
        /// Returned as CurrentVersion to the base manager, which compares it against loaded
        /// configuration.
        /// </summary>
        private const int ConfigurationVersion = 1;

        /// <summary>
        /// Null until EndpointManager is first read. After that the same instance is kept, even if
        /// Data is later set to new configuration.
        /// </summary>
        private EndpointManager endpointMgr;

        #endregion Поля

        #region Свойства

        /// <summary>
        /// Текущая версия
        /// </summary>
        protected override int CurrentVersion => ConfigurationVersion;

        /// <summary>
        /// Возвращает данные конфигурации.
        /// </summary>
        public SmsServiceConfiguration Data
        {
            get => ConfigurationData;
            set => ConfigurationData = value;
        }

        public SmsServiceConfigurationManager(string fileName, bool validateNonEmpty) : base(validateNonEmpty)
        {
            this.provider = new FileConfigurationProvider(fileName);
        }

        /// <summary>
        /// Список плагинов
        /// </summary>
        public EntitySet<PluginType> PluginTypes
        {
            get
            {
                // The set holds the same items as ConfigurationData.PluginTypes, but adding to or
                // removing from it does not change the configuration's own collection.
                EntitySet<PluginType> entitySet = new EntitySet<PluginType>();
                entitySet.AddRange(ConfigurationData.PluginTypes);
                return entitySet;
            }
        }

        /// <summary>
        /// Список плагинов
        /// </summary>
        public EntitySet<Plugin> Plugins
        {
            get
            {
                EntitySet<Plugin> entitySet = new EntitySet<Plugin>();
                entitySet.AddRange(ConfigurationData.Plugins);
                return entitySet;
            }
        }

        /// <summary>
        /// Список плагинов уведомлений
        /// </summary>
        public EntitySet<NotifierType> NotifierTypes
        {
            get
            {
                EntitySet<NotifierType> entitySet = new EntitySet<NotifierType>();
                entitySet.AddRange(ConfigurationData.NotifierTypes);
                return entitySet;
            }
        }

        /// <summary>
        /// Список плагинов уведомлений
        /// </summary>
        public EntitySet<Notifier> Notifiers
        {
            get
            {
                EntitySet<Notifier> entitySet = new EntitySet<Notifier>();
                entitySet.AddRange(ConfigurationData.Notifiers);
                return entitySet;
            }
        }
            
        /// <summary>
        /// Список событий об уведомлениях
        /// </summary>
        public EntitySet<NotificationEvent> Events
        {
            get
            {
                // The set always holds exactly one element, the configured event.
                EntitySet<NotificationEvent> entitySet = new EntitySet<NotificationEvent> {ConfigurationData.Event};
                return entitySet;
            }
        }

        public EntitySet<NotificationTemplate> Templates
        {
            get
            {
                EntitySet<NotificationTemplate> entitySet = new EntitySet<NotificationTemplate>();
                // With no template configured, an empty set is returned rather than one holding
                // null.
                if (ConfigurationData.Template != null)
                    entitySet.Add(ConfigurationData.Template);
                return entitySet;
            }
        }

        public NotificationEvent Event { get => this.ConfigurationData.Event; }

        /// <summary>
        /// Возвращает менеджер опубликованных точек доступа сервиса.
        /// </summary>
        public EndpointManager EndpointManager
        {
            get
            {
                // The lock makes concurrent first reads create only one EndpointManager.
                lock (this)
                {
                    EndpointManager result = endpointMgr;

                    if (result == null)
                    {
                        // The cast requires the Endpoints section to be a
                        // ServiceEndpointsConfiguration; any other type throws
                        // InvalidCastException here.
                        endpointMgr = result = new EndpointManager((ServiceEndpointsConfiguration)ConfigurationData.Endpoints);
                    }

                    return result;
                }
            }
        }
        #endregion

        #region Методы


        protected override IConfigurationProvider GetConfigurationProvider()
        {
            return provider;
        }
        #endregion
    }
}
