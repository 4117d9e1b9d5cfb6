/*
 * Registers, removes and reconfigures plugins, notifiers, events and templates through a data
 * manager over the supplied store, and builds the runtime notification manager from those records.
 * Every registration and settings call goes to the data manager, logs an info or error entry to
 * the event log, and rethrows on failure. GetManager builds the manager once, on first use: it
 * loads notifier and plugin classes by reflection from assembly-qualified names, caches each
 * resolved type and constructor by type ID, and gives each notifier its own lists of plugin
 * instances. Later changes reach the store, but the factory does not rebuild a manager it has
 * already built. Assemblies that cannot be found are searched for among loaded assemblies first,
 * then in the Plugins subfolders of an installed product directory.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using NortaVio.DSS.Common.Notification.Data;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Interfaces;
using NortaVio.DSS.Common.Notification.Notify;
using NortaVio.DSS.Common.Notification.Notify.Notifiers;
using NortaVio.DSS.Common.Notification.Properties;
using NortaVio.DSS.Common.Plugins;
using NortaVio.DSS.Common.Utils;
using Newtonsoft.Json;

namespace NortaVio.DSS.Common.Notification.Managers
{
    /// <summary>
    /// Фабрика управляющего объекта, предоставляющего функциональность создания и управления модулем оповещения.
    /// </summary>
    public class NotificationInternalManagerFactory : IDisposable
    {
        /// <summary>
        /// Resolves the assembly part of a type name inside ResolveTypeBase. It starts as
        /// DefaultAssemblyResolver, and only the five-argument constructor replaces it.
        /// </summary>
        private readonly Func<AssemblyName, Assembly> assemblyResolverIntrenal = DefaultAssemblyResolver;
        /// <summary>
        /// One lock guards two things: the lazy creation of the manager in GetManager, and the
        /// creation of plugin objects inside GetPlugin's cache factory.
        /// </summary>
        private readonly object syncRoot = new object();
        /// <summary>
        /// Holds plugin instances handed out by GetPlugin. The key is the exact typeName string the
        /// caller passed, so two different substrings that match the same plugin produce two
        /// separate instances.
        /// </summary>
        private readonly ConcurrentDictionary<string, IDSSPlugin> cache = new ConcurrentDictionary<string, IDSSPlugin>();
        /// <summary>
        /// ResolvePluginType checks this interface only for plugins whose description says
        /// Formatter.
        /// </summary>
        private readonly Type dssFormatterInterfaceType = typeof(IMessageFormatter);
        private readonly Type dssNotifierInterfaceType = typeof(INotifier);
        private readonly Type dssPluginInterfaceType = typeof(IDSSPlugin);
        /// <summary>
        /// Every read and write of notifier, plugin, event and template records goes through this
        /// object. It is built in the constructor from the store and the event log.
        /// </summary>
        private readonly DssNotifierInternalDataManager dataManager;
        private readonly string instanceUniqId;
        /// <summary>
        /// Receives the info and error entries from every public operation. It is also attached to
        /// loggable plugins and to each notifier that gets created.
        /// </summary>
        private readonly INotificationEventLog eventLog;
        private readonly INotificationTraceLog traceLog;
        /// <summary>
        /// Maps a notifier type description ID to its resolved class and its three-argument
        /// constructor, so reflection runs once per type. It is a plain Dictionary and is filled
        /// lazily by CreateNotifierFromDescription.
        /// </summary>
        private readonly Dictionary<int, NotifierAndPluginTypeMetadata> notifierTypeDict = new Dictionary<int, NotifierAndPluginTypeMetadata>();
        /// <summary>
        /// Maps a plugin type description ID to its resolved class and parameterless constructor.
        /// It is filled lazily by CreatePluginObjectFromDescription, and a failed resolution is not
        /// stored, so the next call retries it.
        /// </summary>
        private readonly Dictionary<int, NotifierAndPluginTypeMetadata> pluginTypeDict = new Dictionary<int, NotifierAndPluginTypeMetadata>();

        /// <summary>
        /// Makes Dispose act only once.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Stays null until the first call to GetManager succeeds. Initialize assigns it as well as
        /// returning it.
        /// </summary>
        private INotificationInternalManager managerInstance;

        #region .ctor

        /// <summary>
        /// Checks the store, the ID and both logs for null, and rejects an ID that is null or
        /// empty. It then builds the data manager. The store itself is not kept in a field; only
        /// the data manager holds it.
        /// </summary>
        public NotificationInternalManagerFactory(
            IDssNotifierInternalStore notifierStore,
            string instanceUniqueId,
            INotificationEventLog eventLog,
            INotificationTraceLog traceLog)
        {
            // Validation order decides which ArgumentNullException a caller sees first when
            // several arguments are missing.
            if (notifierStore == null)
            {
                throw new ArgumentNullException("notifierStore");
            }
            if (string.IsNullOrEmpty(instanceUniqueId))
            {
                throw new ArgumentNullException("instanceUniqId");
            }
            instanceUniqId = instanceUniqueId;
            this.eventLog = eventLog ?? throw new ArgumentNullException("eventLog");
            this.traceLog = traceLog ?? throw new ArgumentNullException("traceLog");
            // Built last, so the data manager always receives an event log that has already passed
            // the null check.
            dataManager = new DssNotifierInternalDataManager(notifierStore, this.eventLog);
        }

        /// <summary>
        /// Runs the four-argument constructor's checks first. A null assemblyResolver is rejected
        /// only after the data manager already exists.
        /// </summary>
        public NotificationInternalManagerFactory(IDssNotifierInternalStore notifierStore,
            string instanceUniqueId,
            INotificationEventLog eventLog,
            INotificationTraceLog traceLog,
            Func<AssemblyName, Assembly> assemblyResolver) : this(notifierStore,
            instanceUniqueId,
            eventLog,
            traceLog) {
            // Replaces the default resolver used by ResolveTypeBase. AppDomain-level resolution
            // still uses DefaultAppDomainAssemblyResolver whatever is passed here.
            assemblyResolverIntrenal = assemblyResolver ?? throw new ArgumentNullException("assemblyResolver");
        }

        #endregion

        #region Public interface

        /// <summary>
        /// Зарегистрированные типы модулей оповещения, доступные в системе.
        /// </summary>
        public IReadOnlyList<NotifierTypeDescription> NotifierTypeDescriptions
        {
            get
            {
                // Forwarded straight to the data manager. This and the following list properties
                // keep no state in the factory.
                return dataManager.NotifierTypeDescriptions;
            }
        }

        /// <summary>
        /// Зарегистрированные модули оповещения, доступные в системе.
        /// </summary>
        public IReadOnlyList<InternalNotifierDescription> NotifierDescriptions
        {
            get
            {
                return dataManager.NotifierDescriptions;
            }
        }

        /// <summary>
        /// Типы плагинов, доступные в системе.
        /// </summary>
        public IReadOnlyList<PluginTypeDescription> PluginTypeDescriptions
        {
            get
            {
                return dataManager.PluginsTypeDescriptions;
            }
        }

        /// <summary>
        /// Плагины, доступные в системе.
        /// </summary>
        public IReadOnlyList<PluginDescription> PluginDescriptions
        {
            get
            {
                return dataManager.PluginDescriptions;
            }
        }

        /// <summary>
        /// Список событий в системе.
        /// </summary>
        public IReadOnlyList<EventDescription> Events
        {
            get
            {
                // Read by SetEventSettings(string) to match incoming events by EventType, and by
                // Initialize indirectly through dataManager.EventDescriptions.
                return dataManager.EventDescriptions;
            }
        }

        /// <summary>
        /// Список шаблонов оповещения.
        /// </summary>
        public IReadOnlyList<FormatterTemplateDescription> Templates
        {
            get
            {
                // CreatePluginFromDescription reads this when it builds a formatter. Template
                // changes therefore reach only formatter objects created after the change.
                return dataManager.TemplateDescriptions;
            }
        }

        /// <summary>
        /// Возвращает управляющий объект, предоставлящий функциональность модуля оповещения.
        /// </summary>
        /// <returns>Управляющий объект, предоставлящий функциональность модуля оповещения.</returns>
        public INotificationInternalManager GetManager()
        {
            // Double-checked lazy creation. The unlocked test skips the lock once the manager
            // exists, and the test inside the lock stops two threads that both saw null from each
            // calling Initialize.
            if (managerInstance == null)
            {
                lock (syncRoot)
                {
                    if (managerInstance == null)
                    {
                        // If Initialize throws, for example because a notifier's plugin type
                        // cannot be loaded, managerInstance stays null and the exception reaches
                        // the caller. The next GetManager call tries the whole build again.
                        managerInstance = Initialize();
                    }
                }
            }
            return managerInstance;
        }

        /// <summary>
        /// Регистрирует в системе плагин с указанными параметрами.
        /// Конкретная имплементация <see cref="IDSSPlugin"/> должна быть предоставлена в виде сборки (.dll-файла),
        /// и загружаться динамически средствами .NET.
        /// </summary>
        /// <param name="settings">Параметры настройки плагина.</param>
        /// <param name="pluginTypeName">Имя типа (в формате полного имени с указанием сборки, как в атрибуте AssemblyQualifiedName),
        /// или имя класса, реализующего <see cref="IDSSPlugin"/>.</param>
        /// <param name="pluginType">Тип плагина</param>
        /// <returns>Уникальный идентификатор плагина в системе.</returns>
        public int RegisterPlugin(SerializableDictionary settings, string pluginTypeName, PluginTypeEnum pluginType)
        {
            // Stays 0 only if the first step throws, and in that case the method rethrows before
            // pluginId is used.
            int pluginId = 0;
            // Step one writes the record. Step two, further down, proves the plugin class can
            // actually be instantiated, and removes the record if it cannot.
            try
            {
                pluginId = dataManager.RegisterPlugin(settings, pluginTypeName, pluginType);
            }
            catch (Exception exc)
            {
                eventLog.HandleError(NotificationActionsEnum.PluginRegistered, string.Format(Resources.EtwLogErrorMsgPluginRegistered, pluginTypeName), exc);
                // A failure in the store step has nothing to roll back, so it is only logged and
                // rethrown.
                throw;
            }

            try
            {
                // Проверим, что плагин загрузился
                var pluginDesc = dataManager.GetPluginDescriptionByID(pluginId);
                // Creates one throwaway instance only to prove the type resolves, implements
                // IDSSPlugin, has a parameterless constructor and can be constructed. The instance
                // is not initialized and not kept. Success also caches the type metadata in
                // pluginTypeDict.
                CreatePluginObjectFromDescription(pluginDesc.TypeDescription);
                eventLog.HandleInfo(NotificationActionsEnum.PluginRegistered, string.Format(Resources.EtwLogInfoMsgPluginRegistered, pluginTypeName, pluginId));
                return pluginId;
            }
            catch (Exception exc)
            {
                // Rollback: the record written in step one is removed so that a plugin which
                // cannot be loaded does not stay registered. If removal fails as well, that
                // failure is logged and the original exception is still rethrown.
                try
                {
                    dataManager.UnregisterPlugin(pluginId);
                }
                catch (Exception)
                {
                    eventLog.HandleError(NotificationActionsEnum.PluginUnregistered, string.Format(Resources.EtwLogErrorMsgPluginUnRegistered, pluginId), exc);
                }
                eventLog.HandleError(NotificationActionsEnum.PluginRegistered, string.Format(Resources.EtwLogErrorMsgPluginRegistered, pluginTypeName), exc);
                // Rethrows the instantiation failure, not any rollback failure, so the caller sees
                // why loading failed.
                throw;
            }
        }

        /// <summary>
        /// Удаляет из системы плагин с указанным уникальным идентификатором.
        /// </summary>
        /// <param name="pluginId">Уникальный идентификатор плагина.</param>
        public void UnregisterPlugin(int pluginId)
        {
            try
            {
                // Instances already cached by GetPlugin, and plugins already inside a built
                // manager, are not touched by this call.
                dataManager.UnregisterPlugin(pluginId);
                eventLog.HandleInfo(NotificationActionsEnum.PluginUnregistered, string.Format(Resources.EtwLogInfoMsgPluginUnRegistered, pluginId));
            }
            catch (Exception exc)
            {
                eventLog.HandleError(NotificationActionsEnum.PluginUnregistered, string.Format(Resources.EtwLogErrorMsgPluginUnRegistered, pluginId), exc);
                throw;
            }
        }

        /// <summary>
        /// Устанавливает новые параметры работы для плагина с указанным идентификатором.
        /// </summary>
        /// <param name="pluginId">Уникальный идентификатор плагина.</param>
        /// <param name="newSettings">Новые параметры работы плагина.</param>
        /// <param name="overrideSettings">
        /// Параметры определяют, какой режим применения параметров используется:
        /// - Если <see langword="true"/> – полностью перезаписать текущие параметры плагина указанными в <paramref name="newSettings"/>
        /// - Если <see langword="false"/> – существующие параметры обновляются, а также добавляются новые из <paramref name="newSettings"/>
        /// </param>
        public void SetPluginSettings(int pluginId, SerializableDictionary newSettings, bool overrideSettings)
        {
            try
            {
                dataManager.SetPluginSettings(pluginId, newSettings, overrideSettings);
                // The log states the mode in Russian: overrideSettings true is logged as
                // "перезапись" (overwrite) and false as "слияние" (merge). The settings follow,
                // flattened by FormatNotifierOrPluginSettings.
                eventLog.HandleInfo(NotificationActionsEnum.PluginChangeSettings, string.Format(Resources.EtwLogInfoMsgPluginChangeSetting, pluginId, overrideSettings ? "перезапись" : "слияние", FormatNotifierOrPluginSettings(newSettings)));
            }
            catch (Exception exc)
            {
                eventLog.HandleError(NotificationActionsEnum.PluginChangeSettings, string.Format(Resources.EtwLogErrorMsgPluginChangeSetting, pluginId), exc);
                throw;
            }
        }

        /// <summary>
        /// Создает объект плагина с помощью параметров загруженной модели плагина.
        /// Метод не предназначен для широкого использования.
        /// </summary>
        /// <param name="pluginDesc">Объект описания плагина, полученный ранее из <see cref="NotificationInternalManagerFactory.PluginDescriptions"/></param>
        /// <returns>Объект плагина на основе предоставленной модели.</returns>
        public IDSSPlugin CreatePluginFromDescription(PluginDescription pluginDesc)
        {
            // Used by GetPlugin and CreatePluginList, and once per instance for every notifier
            // when the manager is built.
            if (pluginDesc == null)
            {
                throw new ArgumentNullException("pluginDesc");
            }
            // Each call creates a new object. Only type metadata is cached, never instances.
            var pluginObj = CreatePluginObjectFromDescription(pluginDesc.TypeDescription);
            // The logger is attached before Initialize, so a loggable plugin can already log while
            // it initializes.
            if (pluginObj is IDSSPluginLoggable)
            {
                (pluginObj as IDSSPluginLoggable).AttachPluginLogger(eventLog);
            }
            // Hands the plugin a fresh Dictionary copy of the stored settings, so changes the
            // plugin makes do not reach the description's Settings.
            pluginObj.Initialize(pluginDesc.Settings.ToDictionary(x => x.Key, x => x.Value));
            if (pluginDesc.TypeDescription.Type == PluginTypeEnum.Formatter)
            {
                var formatter = pluginObj as IMessageFormatter;
                // For a Formatter description this branch does not fire, because ResolvePluginType
                // already rejected formatter types that do not implement IMessageFormatter.
                if (formatter == null)
                {
                    return pluginObj;
                }
                // Only templates whose Destination equals the formatter's own destination type are
                // passed in. For example, a formatter reporting Email gets only Email templates.
                // The list is materialised at this moment.
                var templates = Templates.Where(x => x.Destination == formatter.GetDestinationType()).ToList().AsReadOnly();
                formatter.SetTemplates(templates);
            }
            return pluginObj;
        }

        /// <summary>
        /// Возвращает объект плагина с указанным типом.
        /// Создание нового объекта будет выполнено только в случае, если плагин еще не был загружен.
        /// Последующие вызовы этого метода каждый раз будут возвращать одну и ту же ссылку.
        /// </summary>
        /// <typeparam name="TPlugin">Конкретная имплементация плагина.</typeparam>
        /// <param name="typeName">Строковый идентификатор конкретной имплементации плагина.</param>
        /// <returns>Ссылка на загруженный объект плагина.</returns>
        public TPlugin GetPlugin<TPlugin>(string typeName)
            where TPlugin : class, IDSSPlugin
        {
            if (string.IsNullOrEmpty(typeName))
            {
                throw new ArgumentNullException("typeName");
            }

            // GetOrAdd stores one instance per typeName. A factory that throws stores nothing, so
            // the next call tries again. Under a race the factory can run twice, but only one
            // result is kept and returned to both callers.
            return (TPlugin)cache.GetOrAdd(typeName, t =>
            {
                // Matches by substring, and the first description in PluginDescriptions order
                // wins. For example, typeName "Mail" picks whichever listed plugin type name
                // containing "Mail" comes first.
                var pluginDesc = PluginDescriptions.FirstOrDefault(pd => pd.TypeDescription.TypeName.Contains(typeName));

                if (pluginDesc == null)
                {
                    throw new InvalidOperationException("Failed to find plugin description for type " + typeName);
                }

                // Creation runs under the same lock GetManager uses, so plugin objects are not
                // created here while the manager is being built.
                lock (syncRoot)
                {
                    // The plugin is created and initialized first, then type-checked. If the
                    // object is not a TPlugin it is dropped and the InvalidOperationException
                    // below is thrown instead.
                    if (CreatePluginFromDescription(pluginDesc) is TPlugin instance)
                    {
                        return instance;
                    }
                }

                // The cast outside GetOrAdd can still throw InvalidCastException when an earlier
                // call with the same typeName but a different TPlugin already cached an instance.
                throw new InvalidOperationException("Failed to load plugin with type " + typeName);
            });
        }

        /// <summary>
        /// Регистрирует в системе модуль оповещения с указанными параметрами.
        /// </summary>
        /// <param name="settings">Список параметров настройки модуля.</param>
        /// <param name="notifierClass">Полное имя класса, описывающего данный модуль оповещения.</param>
        /// <param name="notifierType">Тип модуля оповещения.</param>
        /// <param name="transportPluginId">Идентификатор транспортного плагина, используемого модулем оповещения для доставки сообщения адресату.</param>
        /// <param name="formatterPluginId">Идентификатор плагина форматирования, используемого модулем оповещения для форматирования сообщения.</param>
        /// <returns>Уникальный идентификатор модуля оповещения.</returns>
        public int RegisterNotifier(SerializableDictionary settings, string notifierClass, DestinationTypeEnum notifierType, int transportPluginId, int formatterPluginId)
        {
            // Registers the notifier type first. notifierTypeNew reports whether this call created
            // the type or found one that already existed, and that decides the rollback below.
            int notifierTypeId = dataManager.RegisterNotifierType(notifierClass, notifierType, out var notifierTypeNew);
            try
            {
                // Runs the ThreadCount check, the store write and the logging in the ID-based
                // overload.
                return this.RegisterNotifier(settings, notifierTypeId, transportPluginId, formatterPluginId);
            }
            catch
            {
                // Тип модуля удаляем, только если он был зарегистрирован этим вызовом.
                try
                {
                    // A type that already existed may be used by other notifiers, so only a type
                    // created by this call is removed.
                    if (notifierTypeNew)
                    {
                        dataManager.UnregisterNotifierType(notifierTypeId);
                    }
                }
                catch
                {
                }
                throw;
            }
        }

        /// <summary>
        /// Регистрирует в системе модуль оповещения с указанными параметрами.
        /// </summary>
        /// <param name="settings">Параметры настройки модуля.</param>
        /// <param name="notifierTypeId">Идентификатор типа модуля оповещения.</param>
        /// <param name="transportPluginId">Идентификатор транспортного плагина, используемого модулем оповещения для доставки сообщения адресату.</param>
        /// <param name="formatterPluginId">Идентификатор плагина форматирования, используемого модулем оповещения для форматирования сообщения.</param>
        /// <returns>Уникальный идентификатор модуля оповещения.</returns>
        public int RegisterNotifier(SerializableDictionary settings, int notifierTypeId, int transportPluginId, int formatterPluginId)
        {
            // A missing settings object becomes an empty dictionary, which then receives the
            // default ThreadCount.
            if (settings == null)
            {
                settings = new SerializableDictionary();
            }
            int notifierId;
            try
            {
                // ThreadCount must parse as an int. For example "4" passes and "four" throws
                // before anything is stored. Values such as 0 or -2 also pass; CreatePluginList
                // then creates no plugins for that notifier.
                if (settings.ContainsKey("ThreadCount"))
                {
                    if (!int.TryParse(settings["ThreadCount"], out _))
                    {
                        throw new DSSNotificationException(string.Format(Resources.ErrMsgInvalidNotifierSettingsParam, "ThreadCount", settings["ThreadCount"]));
                    }
                }
                else
                {
                    // Writes "1" into the caller's dictionary itself, so the caller sees the added
                    // key after the call.
                    settings.Add("ThreadCount", (1).ToString());
                }

                // Stored settings always include ThreadCount from here on, and CreateNotifier uses
                // it as the number of plugin instances.
                notifierId = dataManager.RegisterNotifier(settings, notifierTypeId, transportPluginId, formatterPluginId);
                eventLog.HandleInfo(NotificationActionsEnum.NotifierRegister, string.Format(Resources.EtwLogInfoMsgNotifierRegistered, notifierId, notifierTypeId,
                    FormatNotifierOrPluginSettings(settings), transportPluginId, formatterPluginId));
                return notifierId;
            }
            catch (Exception exc)
            {
                // The error entry names only the type ID, because a failed call has no notifier ID
                // yet.
                eventLog.HandleError(NotificationActionsEnum.NotifierRegister, string.Format(Resources.EtwLogErrorMsgNotifierRegistered, notifierTypeId.ToString()), exc);
                throw;
            }
        }

        /// <summary>
        /// Регистрирует в системе модуль оповещения с указанными параметрами.
        /// </summary>
        /// <param name="settings">Список параметров настройки модуля.</param>
        /// <param name="notifierType">Тип модуля оповещения.</param>
        /// <param name="transportPluginId">Идентификатор плагина транспорта, используемого для доставки сообщения адресату.</param>
        /// <param name="formatterPluginId">Идентификатор плагина форматирования, используемого для форматирования сообщения.</param>
        /// <returns>Уникальный идентификатор модуля оповещения.</returns>
        public int RegisterNotifier(SerializableDictionary settings, DestinationTypeEnum notifierType, int transportPluginId, int formatterPluginId)
        {
            int notifierTypeId;
            // Maps each supported destination to a fixed notifier type ID. For example, Email
            // becomes 2 and Push becomes 9. The gaps in the numbering are left as they are.
            switch (notifierType)
            {
                case DestinationTypeEnum.SMS:
                    notifierTypeId = 1;
                    break;
                case DestinationTypeEnum.Email:
                    notifierTypeId = 2;
                    break;
                case DestinationTypeEnum.SimAuth:
                    notifierTypeId = 4;
                    break;
                case DestinationTypeEnum.Ota:
                    notifierTypeId = 5;
                    break;
                case DestinationTypeEnum.APN:
                    notifierTypeId = 7;
                    break;
                case DestinationTypeEnum.FCM:
                    notifierTypeId = 8;
                    break;
                case DestinationTypeEnum.Push:
                    notifierTypeId = 9;
                    break;
                default:
                    // Destinations with no case here are refused before anything is written.
                    throw new ArgumentException($"Тип модуля оповещения {notifierType} не поддерживается");
            }

            return this.RegisterNotifier(settings, notifierTypeId, transportPluginId, formatterPluginId);
        }

        /// <summary>
        /// Удаляет из системы модуль оповещения с указанным уникальным идентификатором.
        /// </summary>
        /// <param name="notifierId">Уникальный идентификатор модуля оповещения</param>
        public void UnregisterNotifier(int notifierId)
        {
            try
            {
                // A manager that is already built keeps any notifier objects it received.
                // Initialize only reads the store once.
                dataManager.UnregisterNotifier(notifierId);
                eventLog.HandleInfo(NotificationActionsEnum.NotifierUnregister, string.Format(Resources.EtwLogInfoMsgNotifierUnRegistered, notifierId));
            }
            catch (Exception exc)
            {
                eventLog.HandleError(NotificationActionsEnum.NotifierUnregister, string.Format(Resources.EtwLogErrorMsgNotifierUnRegistered, notifierId), exc);
                throw;
            }
        }

        /// <summary>
        /// Включает/отключает модуль оповещения с указанным уникальным идентификатором.
        /// </summary>
        /// <param name="notifierId">Уникальный идентификатор модуля оповещения.</param>
        /// <param name="isEnabled">Состояние модуля.</param>
        public void SetNotifierState(int notifierId, bool isEnabled)
        {
            try
            {
                // A one-entry dictionary holding only Enabled, as "True" or "False" from
                // bool.ToString. Initialize's IsEnabled filter decides whether the notifier gets
                // built at all.
                var settings = new SerializableDictionary
                {
                    { "Enabled", isEnabled.ToString() }
                };
                // Passes true as the third argument, the value SetNotifierSettings documents as
                // merge, so other stored settings are left in place.
                dataManager.SetNotifierSettings(notifierId, settings, true);
                // The state is logged in Russian: "включен" (enabled) or "отключен" (disabled).
                eventLog.HandleInfo(NotificationActionsEnum.NotifierChangeSettings, string.Format(Resources.EtwLogInfoMsgNotifierChangeState, notifierId, isEnabled ? "включен" : "отключен"));
            }
            catch (Exception exc)
            {
                eventLog.HandleError(NotificationActionsEnum.NotifierChangeSettings, string.Format(Resources.EtwLogErrorMsgNotifierChangeState, notifierId, isEnabled ? "включен" : "отключен"), exc);
                throw;
            }
        }

        /// <summary>
        /// Устанавливает новые параметры работы для модуля оповещения с указанным идентификатором.
        /// </summary>
        /// <param name="notifierId">Уникальный идентификатор модуля оповещения.</param>
        /// <param name="settings">Параметры настройки модуля.</param>
        /// <param name="merge">
        /// Параметры определяют, какой режим применения параметров используется:
        /// - Если <see langword="false"/> – полностью перезаписать текущие параметры модуля указанными в <paramref name="settings"/>
        /// - Если <see langword="true"/> – существующие параметры обновляются, а также добавляются новые из <paramref name="settings"/>
        /// </param>
        public void SetNotifierSettings(int notifierId, SerializableDictionary settings, bool merge)
        {
            try
            {
                // The merge flag is passed on unchanged. Note that SetPluginSettings uses the
                // opposite sense: there, true means overwrite.
                dataManager.SetNotifierSettings(notifierId, settings, merge);
                // Logs merge true as "слияние" (merge) and false as "перезапись" (overwrite), with
                // the settings flattened by FormatNotifierOrPluginSettings.
                eventLog.HandleInfo(NotificationActionsEnum.NotifierChangeSettings, string.Format(Resources.EtwLogInfoMsgNotifierChangeSetting, notifierId, merge ? "слияние" : "перезапись", FormatNotifierOrPluginSettings(settings)));
            }
            catch (Exception exc)
            {
                eventLog.HandleError(NotificationActionsEnum.NotifierChangeSettings, string.Format(Resources.EtwLogErrorMsgNotifierChangeSetting, notifierId), exc);
                throw;
            }
        }

        /// <summary>
        /// Устанавливает плагин форматирования указанному модулю оповещения в системе.
        /// </summary>
        /// <param name="notifierId">Уникальный идентификатор модуля оповещения.</param>
        /// <param name="newFormatterId">Уникальный идентификатор нового плагина форматирования.</param>
        public void SetNotifierFormatterPlugin(int notifierId, int newFormatterId)
        {
            try
            {
                // null fills the transport slot and the new ID fills the formatter slot.
                // SetNotifierTransportPlugin uses the mirror-image call.
                dataManager.SetNotifierPlugin(notifierId, null, newFormatterId);
                // The log reuses the settings message format, putting the label "Плагин
                // форматирования" (formatter plugin) where the mode goes and the plugin ID where
                // the settings go.
                eventLog.HandleInfo(NotificationActionsEnum.NotifierChangeSettings, string.Format(Resources.EtwLogInfoMsgNotifierChangeSetting, notifierId, "Плагин форматирования", newFormatterId));
            }
            catch (Exception exc)
            {
                eventLog.HandleError(NotificationActionsEnum.NotifierChangeSettings, string.Format(Resources.EtwLogErrorMsgNotifierChangeSetting, notifierId), exc);
                throw;
            }
        }

        /// <summary>
        /// Устанавливает транспортный плагин указанному модулю оповещения в системе.
        /// </summary>
        /// <param name="notifierId">Уникальный идентификатор модуля оповещения.</param>
        /// <param name="newTrasportId">Уникальный идентификатор нового транспортного плагина.</param>
        public void SetNotifierTransportPlugin(int notifierId, int newTrasportId)
        {
            try
            {
                // The new ID goes in the transport slot and null in the formatter slot.
                dataManager.SetNotifierPlugin(notifierId, newTrasportId, null);
                eventLog.HandleInfo(NotificationActionsEnum.NotifierChangeSettings, string.Format(Resources.EtwLogInfoMsgNotifierChangeSetting, notifierId, "Транспортный плагин", newTrasportId));
            }
            catch (Exception exc)
            {
                eventLog.HandleError(NotificationActionsEnum.NotifierChangeSettings, string.Format(Resources.EtwLogErrorMsgNotifierChangeSetting, notifierId), exc);
                throw;
            }
        }

        /// <summary>
        /// Высокоуровневый метод резервирования для внешнего управления временным резервированием.
        /// - Включает (или отключает) для модуля оповещения notifierId режим резервирования.
        ///   Что именно включать, определяется значением параметра <paramref name="isReserved"/>:
        ///   NULL – не изменять режим работы, TRUE – режим работы основного модуля, FALSE – режим работы резервного модуля.
        /// - Также модуль оповещения notifierId привязывается к резервному модулю reserveNotifierId.
        ///   Это делается только если параметр <paramref name="reserveNotifierId"/> не равен NULL.
        /// </summary>
        /// <param name="notifierId">Уникальный идентификатор модуля оповещения, основного для резервирования.</param>
        /// <param name="isReserved">Управляет режимом работы. NULL – не изменять режим работы, TRUE – режим работы основного модуля, FALSE – режим работы резервного модуля</param>
        /// <param name="reserveNotifierId">
        /// Уникальный идентификатор резервного модуля оповещения, привязываемого к основному модулю notifierId.
        /// NULL – не изменять привязку к резервному модулю.
        /// </param>
        public void SetNotifierReservation(int notifierId, bool? isReserved, int? reserveNotifierId)
        {
            try
            {
                // Both nullable arguments go to the data manager unchanged, so null keeps whatever
                // is stored.
                dataManager.SetNotifierReservation(notifierId, isReserved, reserveNotifierId);
                // Converts the tri-state flag to log text. For example, isReserved true with
                // reserveNotifierId null logs "включить" (enable) for the mode and "не изменять"
                // (leave unchanged) for the reserve ID.
                var isReservedLog = isReserved == null ? "не изменять" : (isReserved.Value ? "включить" : "выключить");
                var reserveNotifier = reserveNotifierId == null ? "не изменять" : (reserveNotifierId.Value.ToString());
                // Always logged with the "слияние" (merge) label, since only the given parts
                // change.
                eventLog.HandleInfo(NotificationActionsEnum.NotifierChangeSettings, string.Format(Resources.EtwLogInfoMsgNotifierChangeSetting, notifierId, "слияние", "Режим резервирования: " + isReservedLog +
                   "; ID резервного модуля " + reserveNotifier));
            }
            catch (Exception exc)
            {
                eventLog.HandleError(NotificationActionsEnum.NotifierChangeSettings, string.Format(Resources.EtwLogErrorMsgNotifierChangeSetting, notifierId), exc);
                throw;
            }
        }

        /// <summary>
        /// Sets or clears the flag that makes a notifier a reserve. Initialize uses IsForReserve to
        /// put enabled notifiers into the main or the reserve dictionary, and null keeps the stored
        /// value.
        /// </summary>
        public void SetNotifierForReservation(int notifierId, bool? isForReserve)
        {
            try
            {
                dataManager.SetNotifierForReservation(notifierId, isForReserve);
                // Follows the same null, true and false wording as SetNotifierReservation.
                var isForReserveLog = isForReserve == null ? "не изменять" : (isForReserve.Value ? "включить" : "выключить");
                eventLog.HandleInfo(NotificationActionsEnum.NotifierChangeSettings, string.Format(Resources.EtwLogInfoMsgNotifierChangeSetting, notifierId, "слияние", "Режим резервирования: " + isForReserveLog + ";"));
            }
            catch (Exception exc)
            {
                eventLog.HandleError(NotificationActionsEnum.NotifierChangeSettings, string.Format(Resources.EtwLogErrorMsgNotifierChangeSetting, notifierId), exc);
                throw;
            }
        }

        /// <summary>
        /// Устанавливает новые параметры работы модуля для всех событий, заданных во входном файле.
        /// </summary>
        /// <param name="fileName">Файл типа JSON с параметрами новых настроек.</param>
        public void SetEventSettings(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }
            // The whole file is read before any checks. A file that cannot be read throws before
            // anything is changed or logged.
            var fileData = File.ReadAllText(fileName);
            List<Exception> exceptions = new List<Exception>();
            // The JSON must deserialize to an EventCollection. Its entries are matched only by
            // EventType.
            var eventCollection = JsonConvert.DeserializeObject<EventCollection>(fileData);
            foreach (var newEventDesc in eventCollection)
            {
                // Finds the stored event with the same EventType. That stored description, taken
                // from Events, is what gets passed to the data manager and logged.
                var oldEventDesc = Events.FirstOrDefault(x => x.EventType == newEventDesc.EventType);
                if (oldEventDesc == null)
                {
                    // An unknown type does not stop the loop. It is recorded here and reported
                    // after all other entries have been processed.
                    exceptions.Add(new DSSNotificationException(string.Format(Resources.ErrMsgEventNotFoundByType, newEventDesc.EventType)));
                }
                else
                {
                    dataManager.SetEventSettings(oldEventDesc);
                    eventLog.HandleInfo(NotificationActionsEnum.EventChangeSettings, string.Format(Resources.EtwLogInfoMsgEventChange, oldEventDesc.EventType, oldEventDesc.ID));
                }
            }
            // Logged even when some types were not found, because the found ones have already been
            // applied.
            eventLog.HandleInfo(NotificationActionsEnum.EventChangeSettings, Resources.EtwLogInfoMsgEventsChangeFromFile);
            // The combined exception lists each collected error's message and every InnerException
            // message beneath it, one per line. For example, two unknown types give two lines.
            if (exceptions.Count != 0)
            {
                StringBuilder errorsDetails = new StringBuilder();
                foreach (var exc in exceptions)
                {
                    for (var inner = exc; inner != null; inner = inner.InnerException)
                    {
                        errorsDetails.AppendLine(inner.Message);
                    }
                }
                throw new DSSNotificationException(errorsDetails.ToString());
            }
        }

        /// <summary>
        /// Устанавливает новые параметры работы модуля событию, заданным во входном объекте.
        /// </summary>
        /// <param name="eventDesc">Объект с новыми параметрами события.</param>
        public void SetEventSettings(EventDescription eventDesc)
        {
            // No try/catch here, unlike the plugin and notifier methods, so a failure propagates
            // without an error entry in the event log.
            dataManager.SetEventSettings(eventDesc);
            eventLog.HandleInfo(NotificationActionsEnum.EventChangeSettings, string.Format(Resources.EtwLogInfoMsgEventChange, eventDesc.EventType.ToString(), eventDesc.ID));
        }

        /// <summary>
        /// Устанавливает новые параметры работы модуля для шаблона оповещения, задаваемых во входном объекте.
        /// </summary>
        /// <param name="templateDesc">Объект описания шаблона.</param>
        public void SetTemplate(FormatterTemplateDescription templateDesc)
        {
            // Only formatter objects created after this call receive the change, because templates
            // are copied into a formatter only when CreatePluginFromDescription builds it.
            dataManager.SetTemplate(templateDesc);
            eventLog.HandleInfo(NotificationActionsEnum.TemplateChangeSettings, string.Format(Resources.EtwLogInfoMsgTemplateChange, templateDesc.ID.ToString(), templateDesc.Event.EventType.ToString(),
                templateDesc.Recipient.ToString(), templateDesc.Destination.ToString(), templateDesc.Template));
        }

        /// <summary>
        /// Добавляет в модуль шаблон оповещения, задаваемый во входном объекте.
        /// </summary>
        /// <param name="templateDesc">Объект описания шаблона.</param>
        public void AddTemplate(FormatterTemplateDescription templateDesc)
        {
            // Like SetTemplate, this has no error logging. The info entry uses the same message as
            // a change.
            dataManager.AddTemplate(templateDesc);
            eventLog.HandleInfo(NotificationActionsEnum.TemplateChangeSettings, string.Format(Resources.EtwLogInfoMsgTemplateChange, templateDesc.ID.ToString(), templateDesc.Event.EventType.ToString(),
                templateDesc.Recipient.ToString(), templateDesc.Destination.ToString(), templateDesc.Template));
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Определяет, в каких сборках из директории Plugins находится требуемый в загружаемой сборке тип.
        /// </summary>
        /// <param name="sender">Объект, вызвавший разрешение сборки.</param>
        /// <param name="args">Аргументы события и имя сборки.</param>
        /// <returns>Сборка, если найдена, иначе - null.</returns>
        private static Assembly DefaultAppDomainAssemblyResolver(object sender, ResolveEventArgs args)
        {
            // Adapts the AppDomain.AssemblyResolve signature to DefaultAssemblyResolver, parsing
            // the requested display name into an AssemblyName.
            return DefaultAssemblyResolver(new AssemblyName(args.Name));
        }

        /// <summary>
        /// Returns an already loaded assembly whose simple name matches, ignoring case and version.
        /// Otherwise it finds an installed product and loads the first Plugins subfolder file named
        /// after the assembly. It returns null when nothing is found.
        /// </summary>
        private static Assembly DefaultAssemblyResolver(AssemblyName assemblyName)
        {
            if (assemblyName == null)
            {
                throw new ArgumentNullException("assemblyName");
            }

            // Matches the simple name only. For example, a request for a newer version of a loaded
            // assembly still returns the loaded one.
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var found = new AssemblyName(assembly.FullName);
                if (found.Name.Equals(assemblyName.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    return assembly;
                }
            }

            var productTypesToCheck = Enum.GetValues(typeof(MsiManager.ProductType));
            MsiManager msiMgr = null;
            // Tries the product types in enum order and stops at the first one that is installed.
            // If the loop ends without a match, msiMgr holds the last one tried, which is not
            // installed.
            foreach (MsiManager.ProductType type in productTypesToCheck)
            {
                msiMgr = new MsiManager(type);
                if (msiMgr.IsInstalled)
                {
                    break;
                }
            }

            // msiMgr is null only when the enum has no values. Either way, nothing installed means
            // nothing to search.
            if (msiMgr == null || !msiMgr.IsInstalled)
            {
                return null;
            }

            // The folder name is appended without a separator, so InstallDirectory must already
            // end with one. Only direct subfolders of Plugins are searched, not Plugins itself.
            var directories = Directory.GetDirectories(msiMgr.InstallDirectory + "Plugins");
            foreach (var dir in directories)
            {
                var fName = dir + "\\" + assemblyName.Name + ".dll";
                if (File.Exists(fName))
                {
                    // Returns the first subfolder hit in GetDirectories order. Assembly.LoadFile
                    // loads the file by its exact path.
                    return Assembly.LoadFile(fName);
                }
            }
            return null;
        }

        /// <summary>
        /// Builds every notifier once, links main notifiers to their reserves, and wraps both sets
        /// in the manager. Any notifier that fails to build makes the whole call throw, and then no
        /// manager is stored.
        /// </summary>
        private INotificationInternalManager Initialize()
        {
            ResolveEventHandler assemblyResolver = DefaultAppDomainAssemblyResolver;
            Dictionary<int, INotifier> notifiers = null;
            Dictionary<int, INotifier> notifiersForReserve = null;
            // Subscribes the fallback resolver so that plugin and notifier assemblies, and their
            // dependencies, can load while notifiers are being built and afterwards. This method
            // does not unsubscribe it.
            AppDomain.CurrentDomain.AssemblyResolve += assemblyResolver;
            // Main notifiers: enabled entries not marked IsForReserve, excluding the
            // NotificationService, Audit and AuthenticationResultCallback destinations. Entries
            // are keyed by notifier ID.
            notifiers = dataManager.NotifierDescriptions
            .Where(notifierDesc => notifierDesc.Type.Type != DestinationTypeEnum.NotificationService && notifierDesc.Type.Type != DestinationTypeEnum.Audit && notifierDesc.Type.Type != DestinationTypeEnum.AuthenticationResultCallback)
            .Where(notifierDesc => notifierDesc.IsEnabled).Where(notifierDesc => !notifierDesc.IsForReserve)
            .Select(notifierDesc => new KeyValuePair<int, INotifier>(notifierDesc.ID, CreateNotifier(notifierDesc))).ToDictionary(x => x.Key, x => x.Value);
            // Reserve notifiers use the same filters, but only entries with IsForReserve set. A
            // disabled reserve is never built, so it cannot be linked.
            notifiersForReserve = dataManager.NotifierDescriptions
            .Where(notifierDesc => notifierDesc.Type.Type != DestinationTypeEnum.NotificationService && notifierDesc.Type.Type != DestinationTypeEnum.Audit && notifierDesc.Type.Type != DestinationTypeEnum.AuthenticationResultCallback)
            .Where(notifierDesc => notifierDesc.IsEnabled).Where(notifierDesc => notifierDesc.IsForReserve)
            .Select(notifierDesc => new KeyValuePair<int, INotifier>(notifierDesc.ID, CreateNotifier(notifierDesc))).ToDictionary(x => x.Key, x => x.Value);

            foreach (var notifier in notifiers.Values)
            {
                // Only notifiers that implement INotifierReserved and report IsReserved are
                // linked. The others run without a reserve.
                if (notifier is INotifierReserved notifierReserved)
                {
                    if (notifierReserved.IsReserved)
                    {
                        // The reserve is looked up only among the enabled, reserve-flagged
                        // notifiers built above, using the ID the main notifier reports.
                        if (notifiersForReserve.TryGetValue(notifierReserved.ReserveNotifierID, out var notifierForReserve))
                        {
                            notifierReserved.SetReservedNotifier(notifierForReserve);
                        }
                        else
                        {
                            // A missing reserve is logged with a checklist of likely causes, but
                            // it does not stop the build. That main notifier simply runs without a
                            // reserve.
                            eventLog.HandleError(NotificationActionsEnum.LoadNotifier,
                                $"Для модуля оповещения {notifier.GetDestinationType()} не найден " +
                                $"резервный модуль оповещения с ID:{notifierReserved.ReserveNotifierID}. " +
                                "Проверьте, что резервный модуль оповещения (1) зарегистрирован, (2) включен, " +
                                $"(3) имеет тип {notifier.GetDestinationType()}, (4) настроен как резервный " +
                                "(задан флаг IsForReserve).");
                        }
                    }
                }
            }

            // The event types are a snapshot taken now, and the manager receives both notifier
            // dictionaries plus the instance ID. Later event changes in the store do not reach
            // this object.
            managerInstance = new NotificationInternalManager(new NotificationSettings
            {
                EventTypes = new EventCollection(dataManager.EventDescriptions),
            }, notifiers, notifiersForReserve, instanceUniqId)
            { TraceLog = traceLog, EventLog = eventLog };
            return managerInstance;
        }

        /// <summary>
        /// Reads ThreadCount, creates that many transport and formatter plugin instances, then
        /// constructs the notifier. Failures come out as DSSNotificationException.
        /// </summary>
        private INotifier CreateNotifier(InternalNotifierDescription notifier)
        {
            int count;
            if (notifier.Settings.ContainsKey("ThreadCount"))
            {
                // An unparsable stored ThreadCount aborts the build of this notifier, and with it
                // Initialize.
                if (!int.TryParse(notifier.Settings["ThreadCount"], out count))
                {
                    throw new DSSNotificationException(string.Format(Resources.ErrMsgInvalidNotifierSettingsParam, "ThreadCount",
                        notifier.ID, notifier.Settings["ThreadCount"]));
                }
            }
            else
            {
                count = 1;
                // A notifier stored without ThreadCount runs with one plugin pair, and the default
                // is written back to its settings before the constructor sees them.
                notifier.ApplySettings(new Dictionary<string, string>() {{"ThreadCount", (1).ToString()}}, true);
            }

            List<IDSSPlugin> transportPlugins;
            List<IDSSPlugin> formatterPlugins;
            try
            {
                // count 3 gives three separately initialized transport instances and, below, three
                // formatter instances. Each formatter gets its own copy of the matching templates.
                transportPlugins = CreatePluginList(notifier.TransportPluginDescription, count);
            }
            catch (DSSNotificationException)
            {
                throw;
            }
            catch (Exception exc)
            {
                throw new DSSNotificationException(Resources.ErrMsgTransportPluginCreateFail, exc);
            }

            try
            {
                formatterPlugins = CreatePluginList(notifier.FormatterPluginDescription, count);
            }
            catch (DSSNotificationException)
            {
                throw;
            }
            catch (Exception exc)
            {
                throw new DSSNotificationException(Resources.ErrMsgFormatterPluginCreateFail, exc);
            }

            try
            {
                // notifier.Settings is passed at runtime to a constructor declared for
                // SerializableDictionary, so the stored settings object must actually be one or
                // the constructor invocation fails.
                return CreateNotifierFromDescription(notifier, notifier.Settings, transportPlugins, formatterPlugins);
            }
            catch (DSSNotificationException)
            {
                throw;
            }
            catch (Exception exc)
            {
                throw new DSSNotificationException(string.Format(Resources.ErrMsgNotifierObjectCreateFail, notifier.Type.AssemblyQualifiedTypeName, notifier.ID), exc);
            }
        }

        /// <summary>
        /// Calls CreatePluginFromDescription count times. A count of 0 or less returns an empty
        /// list.
        /// </summary>
        private List<IDSSPlugin> CreatePluginList(PluginDescription pluginDesc, int count)
        {
            var resList = new List<IDSSPlugin>();
            for (int i = 0; i < count; i++)
            {
                var pl = CreatePluginFromDescription(pluginDesc);
                resList.Add(pl);
            }
            return resList;
        }

        private IDSSPlugin CreatePluginObjectFromDescription(PluginTypeDescription pluginTypeDesc)
        {
            // Resolves the type only the first time a given plugin type ID is seen. Later calls go
            // straight to the cached constructor.
            if (!this.pluginTypeDict.TryGetValue(pluginTypeDesc.ID, out var metadata))
            {
                metadata = ResolvePluginType(pluginTypeDesc);
                pluginTypeDict.Add(pluginTypeDesc.ID, metadata);
            }

            try
            {
                // Any failure from the constructor, including the reflection wrapper around an
                // exception it throws, is reported with the type's assembly-qualified name.
                return (IDSSPlugin)metadata.ctrDefaultInfo.Invoke(new object[] { });
            }
            catch (Exception exc)
            {
                throw new DSSNotificationException(string.Format(Resources.ErrMsgPluginObjectCreateFail, pluginTypeDesc.AssemblyQualifiedTypeName), exc);
            }
        }

        /// <summary>
        /// Checks all four arguments, resolves the notifier type and its constructor once per type
        /// ID, constructs the notifier, then attaches both logs.
        /// </summary>
        private INotifier CreateNotifierFromDescription(InternalNotifierDescription notifierDesc,
            IReadOnlyDictionary<string, string> settings, List<IDSSPlugin> transportPlugins, List<IDSSPlugin> formatterPlugins)
        {
            if (notifierDesc == null)
            {
                throw new ArgumentNullException("notifierDesc");
            }
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            if (transportPlugins == null)
            {
                throw new ArgumentNullException("transportPlugins");
            }
            if (formatterPlugins == null)
            {
                throw new ArgumentNullException("formatterPlugins");
            }
            if (!this.notifierTypeDict.TryGetValue(notifierDesc.Type.ID, out var metadata))
            {
                metadata = ResolveNotifierType(notifierDesc.Type);
                notifierTypeDict.Add(notifierDesc.Type.ID, metadata);
            }
            INotifier notifier;
            try
            {
                // The arguments must line up with the constructor ResolveNotifierType looked up:
                // settings, then the transport list, then the formatter list. Swapping the lists
                // would hand transports to the formatter slot.
                notifier = (INotifier)metadata.ctrInfo.Invoke(new object[] { settings, transportPlugins, formatterPlugins });
                // The logs are set after construction, so they are not available inside the
                // notifier's constructor.
                notifier.TraceLog = traceLog;
                notifier.EventLog = eventLog;
            }
            catch (DSSNotificationException)
            {
                throw;
            }
            catch (Exception exc)
            {
                throw new DSSNotificationException(string.Format(Resources.ErrMsgNotifierObjectCreateFail, notifierDesc.Type.AssemblyQualifiedTypeName, notifierDesc.ID), exc);
            }
            return notifier;
        }

        private NotifierAndPluginTypeMetadata ResolvePluginType(PluginTypeDescription typeDesc)
        {
            // The base check requires a class implementing IDSSPlugin. Formatters must
            // additionally implement IMessageFormatter, which CreatePluginFromDescription relies
            // on.
            var metadata = ResolveTypeBase(typeDesc, dssPluginInterfaceType);
            // дополнительная проверка, что плагин форматирования реализует интерфейс форматирования
            if (typeDesc.Type == PluginTypeEnum.Formatter && !dssFormatterInterfaceType.IsAssignableFrom(metadata.type))
            {
                throw new DSSNotificationException(string.Format(Resources.ErrMsgNotifierOrPluginInterfaceNotImplemented, typeDesc.AssemblyQualifiedTypeName, dssFormatterInterfaceType
                    .AssemblyQualifiedName));
            }

            // Accepts a public or non-public parameterless instance constructor. A plugin type
            // with only parameterised constructors is refused here.
            var ctrDefaultInfo = metadata.type.GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance |
                                                                          BindingFlags.Public, null,
                                                                          new Type[] { }, null);
            metadata.ctrDefaultInfo = ctrDefaultInfo ?? throw new DSSNotificationException(string.Format(Resources.ErrMsgNotifierOrPluginCtrDefaultNotFound, metadata.type.AssemblyQualifiedName));
            return metadata;
        }

        private NotifierAndPluginTypeMetadata ResolveNotifierType(TypeDescription typeDesc)
        {
            // Notifier types must be classes implementing INotifier.
            var metadata = ResolveTypeBase(typeDesc, dssNotifierInterfaceType);

            // The exact parameter types CreateNotifierFromDescription passes, in the same order. A
            // constructor taking, for example, IDictionary instead of SerializableDictionary is
            // not found.
            Type[] argsTypes = new[] { typeof(SerializableDictionary), typeof(List<IDSSPlugin>), typeof(List<IDSSPlugin>) };
            var ctrInfo = metadata.type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
                                                                    null, argsTypes, null);
            if (ctrInfo == null)
            {
                throw new DSSNotificationException(string.Format(Resources.ErrMsgNotifierCtrNotFound, metadata.type.AssemblyQualifiedName));
            }
            metadata.ctrInfo = ctrInfo;
            return metadata;
        }

        /// <summary>
        /// Loads the type by assembly-qualified name and checks that it is a class implementing
        /// interfaceToCheck. It throws DSSNotificationException on every failure and never returns
        /// null.
        /// </summary>
        private NotifierAndPluginTypeMetadata ResolveTypeBase(TypeDescription typeDesc, Type interfaceToCheck)
        {
            ResolveEventHandler assemblyResolver = DefaultAppDomainAssemblyResolver;
            try
            {
                // The AppDomain handler is active only for this lookup, so dependency loads that
                // fail during GetType can fall back to the Plugins search.
                AppDomain.CurrentDomain.AssemblyResolve += assemblyResolver;
                // throwOnError false turns a missing type into null, handled just below, and
                // ignoreCase true makes the type-name match case-insensitive. The assembly part
                // goes through assemblyResolverIntrenal.
                var type = Type.GetType(typeDesc.AssemblyQualifiedTypeName, assemblyResolverIntrenal, null, false, true);
                if (type == null)
                {
                    throw new DSSNotificationException(string.Format(Resources.ErrMsgNotifierOrPluginTypeNotFound, typeDesc.TypeName, typeDesc.AssemblyName));
                }
                if (!type.IsClass)
                {
                    throw new DSSNotificationException(string.Format(Resources.ErrMsgNotifierOrPluginTypeIsNotClass, typeDesc.AssemblyQualifiedTypeName));
                }
                if (!interfaceToCheck.IsAssignableFrom(type))
                {
                    throw new DSSNotificationException(string.Format(Resources.ErrMsgNotifierOrPluginInterfaceNotImplemented, typeDesc.AssemblyQualifiedTypeName, interfaceToCheck
                        .AssemblyQualifiedName));
                }

                return new NotifierAndPluginTypeMetadata { type = type };
            }
            finally
            {
                // Unsubscribing in finally keeps this lookup from leaving an extra handler behind,
                // even when a check throws.
                AppDomain.CurrentDomain.AssemblyResolve -= assemblyResolver;
            }
        }

        /// <summary>
        /// Flattens settings into "key:value;" pairs for log messages. For example, ThreadCount 2
        /// and Enabled True give "ThreadCount:2;Enabled:True;" in enumeration order. null gives an
        /// empty string.
        /// </summary>
        private string FormatNotifierOrPluginSettings(SerializableDictionary settings)
        {
            if (settings == null)
            {
                return string.Empty;
            }

            var result = new StringBuilder();

            foreach (var item in settings)
            {
                result.Append(item.Key + ":" + item.Value + ";");
            }
            return result.ToString();
        }

        /// <summary>
        /// Holds one resolved type for either kind. Plugins fill ctrDefaultInfo and notifiers fill
        /// ctrInfo, and the other constructor field stays null.
        /// </summary>
        private class NotifierAndPluginTypeMetadata
        {
            public Type type;
            public ConstructorInfo ctrDefaultInfo;
            public ConstructorInfo ctrInfo;
        }

        #endregion

        /// <summary>
        /// Disposes the manager only if GetManager ever built one. Repeated calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                managerInstance?.Dispose();
                disposed=true;
            }
        }
    }
}
