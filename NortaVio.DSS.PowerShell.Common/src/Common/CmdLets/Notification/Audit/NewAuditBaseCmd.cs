/*
 * Registers the audit notification setup: a transport plugin pointed at AuditServiceAddress, a
 * formatter plugin given the current SQL connection string, and a notifier that links the two. The
 * new notifier is then written out as a Notifier object. ProcessRecordOverride refuses to run if a
 * notifier with type ID 3 exists, and AddAuditPlugin refuses if an Audit plugin type is already
 * registered. Both plugin registrations are pushed onto a DSSTransactionManager with RemovePlugin
 * as their undo step. Rollback is switched off only after the output is written, so any earlier
 * exception leaves it enabled when the manager is disposed.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Linq;
using System.Management.Automation;
using NortaVio.DSS.Common.Notification.Data;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Managers;
using NortaVio.DSS.Common.Utils;
using NortaVio.DSS.PowerShell.Common.Objects;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Notification.Audit
{
    /// <summary>
    /// Базовый класс для добавления модуля оповещения для аудита.
    /// </summary>
    public class NewAuditBaseCmd : PSCmdletBase
    {
        /// <summary>
        /// Assembly-qualified type name the transport plugin is registered under;
        /// RemoveAuditBaseCmd matches the same string when it unregisters it.
        /// </summary>
        private const string AuditPluginTypeName = "NortaVio.DSS.Audit.AuditPlugin.AuditPlugin,DSS.Audit.AuditPlugin";
        /// <summary>
        /// Assembly-qualified type name of the formatter plugin, also matched by
        /// RemoveAuditBaseCmd.
        /// </summary>
        private const string FormatterPluginTypeName = "NortaVio.DSS.MessageFormatter.AuditFormatter,DSS.MessageFormatter";

        protected override PsConfigurationType ConfigurationType
        {
            get { return PsConfigurationType.Audit; }
        }

        /// <summary>
        /// Адрес сервиса
        /// </summary>
        [ValidateNotNull]
        [Parameter(Mandatory = true, HelpMessage = "Адрес Сервиса записи сообщений аудита")]
        public string AuditServiceAddress { get; set; }
        
        /// <summary>
        /// Настройки модуля оповещения для аудита
        /// </summary>
        [ValidateNotNull]
        [Parameter(Mandatory = false, HelpMessage = "Настройки модуля оповещения для аудита")]
        public Hashtable Settings { get; set; }

        /// <summary>
        /// Следует ли использовать блокирующий аудит
        /// </summary>
        [ValidateNotNull]
        [Parameter(Mandatory = false, HelpMessage = "Показывает, следует ли использовать блокирующий аудит")]
        public bool? UseBlockingAudit { get; set; }

        /// <summary>
        /// Обработать входные данные командлета.
        /// </summary>
        protected sealed override void ProcessRecordOverride()
        {
            // Existence is judged by type ID 3 alone, so any notifier with that type ID blocks a
            // second registration.
            var isAuditNotifierExists = GetManager<NotificationManagerFactory>()
                .NotifierDescriptions
                .Any(x => x.Type.ID == 3);
            if (isAuditNotifierExists)
                throw new PSInvalidOperationException(string.Format("Модуль оповещения типа [{0}] уже зарегистрирован", DestinationTypeEnum.Audit));
            
            using (var tm = new DSSTransactionManager())
            {
                // The notifier needs both plugin IDs, so the plugins are registered first, each
                // pushed for undo right after it succeeds; a failing formatter registration
                // therefore queues only the transport for removal.
                var transportId = AddAuditPlugin();
                tm.Push(RemovePlugin, transportId);

                var formatterId = AddFormatterPlugin();
                tm.Push(RemovePlugin, formatterId);

                // The notifier registration itself is not pushed onto the transaction manager;
                // only the two plugin IDs are queued for RemovePlugin.
                var notifierId = AddAuditNotifier(transportId, formatterId);

                // Re-reads the stored description so the output shows what the factory saved,
                // including resolved plugin type descriptions, rather than echoing the parameters.
                var entity =
                    GetManager<NotificationManagerFactory>()
                        .NotifierDescriptions.FirstOrDefault(x => x.ID == notifierId);

                if (entity == null)
                    throw new ArgumentException(string.Format("Не найден модуль оповещения с идентификатором {0}", notifierId));

                WriteObject(new Notifier
                {
                    ID = entity.ID,
                    IsEnabled = entity.IsEnabled,
                    Settings = entity.Settings,
                    MessagePlugin = new Plugin()
                    {
                        ID = entity.FormatterPluginDescription.ID,
                        Settings = entity.FormatterPluginDescription.Settings,
                        Type = entity.FormatterPluginDescription.TypeDescription.Type,
                        AssemblyName = entity.FormatterPluginDescription.TypeDescription.AssemblyName,
                        TypeName = entity.FormatterPluginDescription.TypeDescription.TypeName
                    },
                    TransportPlugin = new Plugin()
                    {
                        ID = entity.TransportPluginDescription.ID,
                        Settings = entity.TransportPluginDescription.Settings,
                        Type = entity.TransportPluginDescription.TypeDescription.Type,
                        AssemblyName = entity.TransportPluginDescription.TypeDescription.AssemblyName,
                        TypeName = entity.TransportPluginDescription.TypeDescription.TypeName
                    }
                });
                // Set last, after WriteObject: any exception above leaves rollback enabled when
                // the using block disposes the manager.
                tm.EnableRollback = false;
            }
        }

        private Int32 AddAuditPlugin()
        {
            // The only transport setting is ServiceAddress, taken verbatim from the mandatory
            // parameter.
            var settings = new SerializableDictionary()
            {
                {"ServiceAddress", AuditServiceAddress},
            };

            // Checks plugin type descriptions: if any has type Audit, registration stops here with
            // InvalidOperationException, before anything is pushed for undo.
            var isPluginExists = GetManager<NotificationManagerFactory>()
                .PluginTypeDescriptions
                .Any(x => x.Type == PluginTypeEnum.Audit);
            if (isPluginExists)
                throw new InvalidOperationException(string.Format("Плагин типа [{0}] уже зарегистрирован.", PluginTypeEnum.Audit));

            return GetManager<NotificationManagerFactory>().RegisterPlugin(settings, AuditPluginTypeName, PluginTypeEnum.Audit);
        }

        private Int32 AddFormatterPlugin()
        {
            // The formatter gets the connection string of the SqlConnectionStringBuilder held by
            // the cmdlet's managers and an empty Header.
            var settings = new SerializableDictionary()
            {
                {"ConnectionString", GetManager<SqlConnectionStringBuilder>().ConnectionString},
                {"Header", string.Empty}
            };

            return GetManager<NotificationManagerFactory>().RegisterPlugin(settings, FormatterPluginTypeName, PluginTypeEnum.Formatter);
        }

        private Int32 AddAuditNotifier(Int32 transportId, Int32 formatterId)
        {
            // An omitted Settings parameter becomes an empty Hashtable, so the notifier is always
            // registered with a dictionary.
            var settings = new SerializableDictionary(Settings ?? new Hashtable());

            var factory = GetManager<NotificationManagerFactory>();
            var descriptions = factory.NotifierTypeDescriptions;
            const string AuditNotifier = "NortaVio.DSS.Common.Notification.Notify.Notifiers.AuditNotifier";
            const string BlockingAuditNotifier = "NortaVio.DSS.Common.Notification.Notify.Notifiers.BlockingAuditNotifier";
            
            string typeName2Search;
            // Only true selects the blocking type; false and null (parameter omitted) both select
            // AuditNotifier.
            switch(UseBlockingAudit)
            {
                case true:
                    typeName2Search = BlockingAuditNotifier;
                    break;
                default:
                    typeName2Search = AuditNotifier;
                    break;
            }
            // These constants hold namespace-qualified names without an assembly part, and they
            // are compared with TypeName ignoring case.
            var notifierTypeDescription = descriptions.FirstOrDefault(x => string.Equals(x.TypeName, typeName2Search, StringComparison.OrdinalIgnoreCase));
            
            if (notifierTypeDescription == null)
            {
                // Fallback: registers by DestinationTypeEnum.Audit instead of a type ID, leaving
                // the choice of type to RegisterNotifier.
                WriteWarning("Тип модуля оповещения [" + typeName2Search + "] не зарегистрирован в БД. Будет зарегистрирован тип по умолчанию.");
                return factory.RegisterNotifier(settings, DestinationTypeEnum.Audit, transportId, formatterId);
            }

            return factory.RegisterNotifier(settings, notifierTypeDescription.ID, transportId, formatterId);
        }

        /// <summary>
        /// Undo callback for DSSTransactionManager: the first pushed parameter must be the plugin
        /// ID as a boxed int, or the cast throws InvalidCastException.
        /// </summary>
        private void RemovePlugin(object[] parameters)
        {
            var id = (int) parameters[0];
            GetManager<NotificationManagerFactory>().UnregisterPlugin(id);
        }
    }
}
