/*
 * Serializable settings for the SMS proxy: plugin and notifier types, their configurations, the
 * single notification event and template the service uses, and the endpoint settings. Every
 * property is marked DataMember, so a data contract serializer reads and writes all of them.
 * SetDefaultValues gives each property a fresh empty instance, so nothing is null after it runs.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using NortaVio.DSS.Common.Notification.Entities;
using NortaVio.DSS.Common.Utils.Configuration;

namespace NortaVio.DSS.SmsProxy.Service.Configuration
{
    [DataContract]
    public class SmsServiceConfiguration : IConfigurationObject
    {
        #region Notification

        /// <summary>
        /// Типы плагинов
        /// </summary>
        [DataMember]
        public List<PluginType> PluginTypes { get; set; }

        /// <summary>
        /// Типы оповещателей
        /// </summary>
        [DataMember]
        public List<NotifierType> NotifierTypes { get; set; }

        /// <summary>
        /// Конфигурация плагинов
        /// </summary>
        [DataMember]
        public List<Plugin> Plugins { get; set; }

        /// <summary>
        /// Конфигурация оповещателей
        /// </summary>
        [DataMember]
        public List<Notifier> Notifiers { get; set; }

        #endregion
        
        /// <summary>
        /// Событие, ассоциированное с обработчиком
        /// </summary>
        [DataMember]
        public NotificationEvent Event { get; set; }
        
        /// <summary>
        /// Шаблоны оповещений
        /// </summary>
        [DataMember]
        public NotificationTemplate Template { get; set; }

        /// <summary>
        /// Binding templates and endpoint definitions that the host turns into WCF endpoints.
        /// </summary>
        [DataMember]
        public SmsServiceEndpointConfiguration Endpoints { get; set; }

        /// <summary>
        /// Replaces every property with a new empty object, discarding whatever was loaded before.
        /// </summary>
        public void SetDefaultValues()
        {
            PluginTypes = new List<PluginType>();
            NotifierTypes = new List<NotifierType>();
            Plugins = new List<Plugin>();
            Notifiers = new List<Notifier>();
            Event = new NotificationEvent();
            Template = new NotificationTemplate();
            Endpoints = new SmsServiceEndpointConfiguration();
            // The endpoint object fills in its own defaults; the plain constructor above does not
            // do that.
            Endpoints.SetDefaultValues();
        }

        public void Validate(bool validateNonEmpty)
        {
        }
    }
}
