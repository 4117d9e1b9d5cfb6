using Newtonsoft.Json;
using NortaVio.DSS.Common.Notification.Audit;
using NortaVio.DSS.Common.Notification.Data;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Interfaces;
using NortaVio.DSS.Common.Notification.Notify;
using NortaVio.DSS.Common.Notification.Properties;
using NortaVio.DSS.Common.Plugins;
using NortaVio.DSS.Common.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace NortaVio.DSS.Common.Notification.Managers
{
    /// <summary>
    /// Фабрика для создания системы оповещений.
    /// Оболочка для настройки менеджера оповещений через "реестр в БД"
    /// </summary>
    public class NotificationManagerFactory : IDisposable
    {
        #region Fields

        private bool disposed;
        private INotificationManager managerInstance;
        private readonly DssNotifierDataManager dataManager;
        /// <summary>
        /// Источник событий оповещения, для которых будет запущена данная система оповещений
        /// </summary>
        private readonly EventSourceEnum eventSource;

        /// <summary>
        /// Уникальный идентификатор экземпляра сервера системы оповещений
        /// </summary>
        private readonly string instanceUniqId;

        /// <summary>
        /// Проводник в журнал
        /// </summary>
        private readonly INotificationEventLog eventLog;

        /// <summary>
        /// Логгер системы оповещений
        /// </summary>
        private readonly INotificationTraceLog traceLog;

        private readonly ConcurrentDictionary<string, IDSSPlugin> cache = new ConcurrentDictionary<string, IDSSPlugin>();
        private readonly Type dssPluginInterfaceType = typeof(IDSSPlugin);
        private readonly Type dssNotifierInterfaceType = typeof(INotifier);
        private readonly Type dssFormatterInterfaceType = typeof(IMessageFormatter);

        /// <summary>
        /// Объект синхронизации экземпляра менеджера
        /// </summary>
        private readonly object syncRoot = new object();

        /// <summary>
        /// Used by Type.GetType in ResolveTypeBase to map an assembly name to an assembly; the
        /// constructor that takes a resolver replaces it and rejects null, while the shorter
        /// constructor keeps this default.
        /// </summary>
        private readonly Func<AssemblyName, Assembly> assemblyResolverIntrenal = DefaultAssemblyResolver;

        /// <summary>
        /// Словарь "разрешённых" типов оповещений.
        /// Ключ - уникальный идентификатор типа, значение - поисковые данные
        /// </summary>
        /// <remarks>
        /// Тип описывается именем сборки и названием класса, который её реализует.
        /// Если у сборки указан строгое имя, тип также включает версию и публичный ключ </remarks>
        private readonly Dictionary<int, NotifierAndPluginTypeMetadata> notifierTypeDict = new Dictionary<int, NotifierAndPluginTypeMetadata>();

        /// <summary>
        /// Словарь "разрешённых" типов плагинов
        /// </summary>
        /// <remarks>
        /// Тип описывается именем сборки и названием класса, который её реализует.
        /// Если у сборки указан строгое имя, тип также включает версию и публичный ключ </remarks>
        private readonly Dictionary<int, NotifierAndPluginTypeMetadata> pluginTypeDict = new Dictionary<int, NotifierAndPluginTypeMetadata>();

        #endregion Fields


        #region  Constructors

        /// <summary>
        /// Инициализирует экземпляр фабрики
        /// </summary>
        /// <param name="notifierStore">Реализация интерфейса доступа к данным системы оповещений</param>
        /// <param name="eventSource">Источник событий оповещения</param>
        /// <param name="instanceUniqueId">Уникалный идентификатор вервера оповещений</param>
        /// <param name="eventLog">Журнал событий</param>
        /// <param name="traceLog">Логгер</param>
        /// <param name="assemblyResolver">Делегат поиска сборки (в случае null для поиска используется метод по умолчанию <see cref="DefaultAssemblyResolver" />)</param>
        public NotificationManagerFactory(IDssNotifierStore notifierStore, EventSourceEnum eventSource, string instanceUniqueId, INotificationEventLog eventLog,
                            INotificationTraceLog traceLog, Func<AssemblyName, Assembly> assemblyResolver)
                                : this(notifierStore, eventSource, instanceUniqueId, eventLog, traceLog)
        {
            assemblyResolverIntrenal = assemblyResolver ?? throw new ArgumentNullException("assemblyResolver");
        }

        /// <summary>
        /// Создает экземпляр DssNotificationManagerFactory
        /// </summary>
        /// <param name="notifierStore">Хранилище данных</param>
        /// <param name="eventSource">Источник событий по которым будет работать NotificationManager</param>
        /// <param name="instanceUniqueId">Уникальный идентификатор отправителя уведомления</param>
        /// <param name="eventLog">Журнал событий</param>
        /// <param name="traceLog">Трейс событий</param>
        /// <remarks>Использует механизм разрешение типов, сборок, которые реализуют Notifier и IDssPlugin</remarks>
        public NotificationManagerFactory(IDssNotifierStore notifierStore, EventSourceEnum eventSource, string instanceUniqueId,
                                 INotificationEventLog eventLog, INotificationTraceLog traceLog)
        {
            if (notifierStore == null)
                throw new ArgumentNullException("notifierStore");
            if (string.IsNullOrEmpty(instanceUniqueId))
                throw new ArgumentNullException("instanceUniqId");

            this.eventSource = eventSource;
            instanceUniqId = instanceUniqueId;
            this.eventLog = eventLog ?? throw new ArgumentNullException("eventLog");
            this.traceLog = traceLog ?? throw new ArgumentNullException("traceLog");

            dataManager = new DssNotifierDataManager(notifierStore, this.eventLog);
        }
        #endregion

        #region IDssNotificationManagerFactory members

        /// <summary>
        /// Типы оповещений
        /// </summary>
        public IReadOnlyList<NotifierTypeDescription> NotifierTypeDescriptions
        {
            get
            {
                return dataManager.NotifierTypeDescriptions;
            }
        }

        /// <summary>
        /// Описания оповещений, установленных в системе
        /// </summary>
        public IReadOnlyList<NotifierDescription> NotifierDescriptions
        {
            get
            {
                return dataManager.NotifierDescriptions;
            }
        }

        /// <summary>
        /// Типы плагинов, установленных в системе
        /// </summary>
        public IReadOnlyList<PluginTypeDescription> PluginTypeDescriptions
        {
            get
            {
                return dataManager.PluginsTypeDescriptions;
            }
        }

        /// <summary>
        /// Описания плагинов, установленных в системе
        /// </summary>
        public IReadOnlyList<PluginDescription> PluginDescriptions
        {
            get
            {
                return dataManager.PluginDescriptions;
            }
        }

        /// <summary>
        /// События, установленные в системе
        /// </summary>
        public IReadOnlyList<EventDescription> Events
        {
            get
            {
                return dataManager.EventDescriptions;
            }
        }

        /// <summary>
        /// Шаблоны событий, установленных в системе
        /// </summary>
        public IReadOnlyList<FormatterTemplateDescription> Templates
        {
            get
            {
                return dataManager.TemplateDescriptions;
            }
        }

        /// <summary>
        /// Получить экземпляр <see cref="INotificationManager"/>
        /// </summary>
        /// <returns>Экземпляр <see cref="NotificationManager"/>, соответствующий текущим настройкам в реестре БД</returns>
        public INotificationManager GetManager()
        {
            // Double-checked lock: the first test skips the lock once the manager exists, and the
            // second test inside the lock keeps two threads from both running Initialize.
            if (managerInstance == null)
            {
                lock (syncRoot)
                {
                    if (managerInstance == null)
                    {
                        managerInstance = Initialize();
                    }
                }
            }

            return managerInstance;
        }

        /// <summary>
        /// Зарегистрировать новый плагин в хранилище данных
        /// </summary>
        /// <param name="settings">Настройки плагина в виде словаря ключ/значение</param>
        /// <param name="pluginTypeName">Имя типа плагина оповещений (без имени сборки)</param>
        /// <param name="pluginType">Тип плагина оповещений</param>
        /// <returns>Уникальный идентификатор добавленного плагина</returns>
        public int RegisterPlugin(SerializableDictionary settings, string pluginTypeName, PluginTypeEnum pluginType)
        {
            int pluginId = 0;
            try
            {
                pluginId = dataManager.RegisterPlugin(settings, pluginTypeName, pluginType);
                var pluginDescription = dataManager.GetPluginDescriptionByID(pluginId);
                // This builds one plugin object only to check that its type can be resolved and
                // has a constructor without parameters; the object is then thrown away. A failure
                // here goes to the catch block, which removes the record that was just added.
                CreatePluginObjectFromDescription(pluginDescription.TypeDescription);
                eventLog.HandleInfo(NotificationActionsEnum.PluginRegistered, string.Format(Resources.EtwLogInfoMsgPluginRegistered, pluginTypeName, pluginId));
                return pluginId;
            }
            catch (Exception regExc)
            {
                // If RegisterPlugin itself threw, pluginId is still 0 and 0 is passed to
                // UnregisterPlugin. If UnregisterPlugin throws, that new exception replaces the
                // original one, and the error below is not logged.
                dataManager.UnregisterPlugin(pluginId);
                eventLog.HandleError(NotificationActionsEnum.PluginRegistered, string.Format(Resources.EtwLogErrorMsgPluginRegistered, pluginTypeName), regExc);
                throw;
            }
        }


        /// <summary>
        /// Удалить зарегистрированный плагин
        /// </summary>
        /// <param name="pluginId"></param>
        public void UnregisterPlugin(int pluginId)
        {
            try
            {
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
        /// Изменить настройки плагина
        /// </summary>
        /// <param name="pluginId">Уникальный идентификатор плагина</param>
        /// <param name="newSettings">Новые настройки плагина</param>
        /// <param name="overrideSettings">True - перезапись настроек, False - слияние настроек</param>
        public void SetPluginSettings(int pluginId, SerializableDictionary newSettings, bool overrideSettings)
        {
            try
            {
                dataManager.SetPluginSettings(pluginId, newSettings, overrideSettings);
                eventLog.HandleInfo(NotificationActionsEnum.PluginChangeSettings, string.Format(Resources.EtwLogInfoMsgPluginChangeSetting, pluginId, overrideSettings ? "перезапись" : "слияние", FormatNotifierOrPluginSettings(newSettings)));
            }
            catch (Exception exc)
            {
                eventLog.HandleError(NotificationActionsEnum.PluginChangeSettings, string.Format(Resources.EtwLogErrorMsgPluginChangeSetting, pluginId), exc);
                throw;
            }
        }

        /// <summary>
        /// Создать экземпляр плагина из его описания
        /// </summary>
        /// <param name="pluginDesc">Описание плагина</param>
        /// <returns>Экземпляр плагина, инициализированный значениями описания</returns>
        public IDSSPlugin CreatePluginFromDescription(PluginDescription pluginDesc)
        {
            if (pluginDesc == null)
                throw new ArgumentNullException("pluginDesc");

            var result = CreatePluginObjectFromDescription(pluginDesc.TypeDescription);
            // Settings are copied into a new dictionary before Initialize, so the plugin does not
            // hold the description's own collection.
            result.Initialize(pluginDesc.Settings.ToDictionary(x => x.Key, x => x.Value));


            //Только если тип плагина форматирования
            if (pluginDesc.TypeDescription.Type == PluginTypeEnum.Formatter)
            {
                var iFormatter = result as IMessageFormatter;
                // ResolvePluginType already rejects a formatter type that does not implement
                // IMessageFormatter, so this branch returns the plugin without templates only if
                // that check is ever bypassed.
                if (iFormatter == null)
                {
                    return result;
                }

                var messageFormatter = Templates.Where(x => x.Destination == iFormatter.GetDestinationType()).ToList().AsReadOnly();
                // Сохраняем шаблоны
                iFormatter.SetTemplates(messageFormatter);
            }

            return result;
        }

        public TPlugin GetPlugin<TPlugin>(string typeName)
            where TPlugin : class, IDSSPlugin
        {
            if (string.IsNullOrEmpty(typeName))
            {
                throw new ArgumentNullException(nameof(typeName));
            }

            // One plugin instance is cached per type name, so repeated calls with the same name
            // return the same object even if its settings change in the store later. If the lookup
            // or the type check fails, GetOrAdd adds nothing and the same error is thrown again on
            // the next call.
            return (TPlugin)cache.GetOrAdd(typeName, t =>
            {
                // The match is by substring of the type name, so a short name can match several
                // descriptions and the first one in PluginDescriptions order is taken.
                var pd = PluginDescriptions.FirstOrDefault(x => x.TypeDescription.TypeName.Contains(typeName));
                if (pd == null)
                {
                    throw new InvalidOperationException("Failed to find plugin description for type " + typeName);
                }

                // ConcurrentDictionary may run this factory delegate on several threads at once
                // for the same key; the lock makes plugin creation serial, because the type caches
                // it fills are plain Dictionary objects.
                lock (syncRoot)
                {
                    var tmp = CreatePluginFromDescription(pd);
                    // If the created plugin is not of type TPlugin, nothing is cached and
                    // InvalidOperationException is thrown below, so the caller must ask with a
                    // type the stored plugin really implements.
                    if (tmp is TPlugin result)
                    {
                        return result;
                    }
                }

                throw new InvalidOperationException("Failed to load plugin with type " + typeName);
            });
        }

        private static Assembly DefaultAppDomainAssemblyResolver(object sender, ResolveEventArgs args)
        {
            return DefaultAssemblyResolver(new AssemblyName(args.Name));
        }

        /// <summary>
        /// Создание менеджера системы оповещений на основании настроек в реестре, т.е.
        /// создание экземпляров всех отправщиков и их плагинов, последующая привязка к ним событий 
        /// и получение экземпляра менеджера с предустановленнными отправщиками
        /// </summary>
        /// <returns>Экземпляр <see cref="INotificationManager"/>, соответствующий текущим настройкам в реестре</returns>
        private INotificationManager Initialize()
        {
            var notifiers = new List<INotifier>();
            ResolveEventHandler domainAssemblyResolveEvent = DefaultAppDomainAssemblyResolver;
            // The handler lets the runtime find plugin dependencies that are loaded while
            // notifiers and plugins are built. It is added on every call to Initialize and is
            // never removed here.
            AppDomain.CurrentDomain.AssemblyResolve += domainAssemblyResolveEvent;
            // Only enabled notifiers are built. Any failure in CreateNotifier stops Initialize
            // with an exception, so the manager is not created and GetManager will try again on
            // its next call.
            notifiers.AddRange(dataManager.NotifierDescriptions.Where(notifierDesc => notifierDesc.IsEnabled).Select(notifierDesc => CreateNotifier(notifierDesc)));
            // The field is set here as well as by GetManager; both run under syncRoot, so the
            // result is the same.
            managerInstance = new NotificationManager(new NotificationSettings { EventTypes = new EventCollection(dataManager.EventDescriptions) }, notifiers, eventSource, instanceUniqId) { TraceLog = traceLog, EventLog = eventLog };
            return managerInstance;
        }

        /// <summary>
        /// Создать отправщик по его описанию
        /// </summary>
        /// <param name="notifier">Описание отправщика</param>
        /// <returns>Инициализированный отправщик</returns>
        private INotifier CreateNotifier(NotifierDescription notifier)
        {
            // ThreadCount sets how many transport plugins and how many formatter plugins are built
            // for each notifier. For example, a value of 3 gives three of each, passed to the
            // notifier's constructor as two lists of three.
            int threadCount;
            if (notifier.Settings.ContainsKey("ThreadCount"))
            {
                // A value that does not parse as an integer stops the whole manager build. Zero or
                // a negative number parses, makes empty plugin lists, and the notifier still gets
                // them.
                if (!int.TryParse(notifier.Settings["ThreadCount"], out threadCount))
                {
                    throw new DSSNotificationException(string.Format(Resources.ErrMsgInvalidNotifierSettingsParam, "ThreadCount", notifier.ID, notifier.Settings["ThreadCount"]));
                }
            }
            else
            {
                threadCount = 1;
                // When the key is missing, the default of 1 is written into the in-memory
                // description, so the notifier's constructor receives ThreadCount=1 in its
                // settings.
                notifier.ApplySettings(new Dictionary<string, string>() { { "ThreadCount", 1.ToString() } }, true);
            }

            List<IDSSPlugin> transportPlugins;
            try
            {
                transportPlugins = CreatePluginList(notifier.TransportPluginDescription, threadCount);
            }
            catch (DSSNotificationException)
            {
                throw;
            }
            catch(Exception exc)
            {
                throw new DSSNotificationException(Resources.ErrMsgTransportPluginCreateFail, exc);
            }
            List<IDSSPlugin> formatterPlugins;
            try
            {
                formatterPlugins = CreatePluginList(notifier.FormatterPluginDescription, threadCount);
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
        /// Every item is a separate, fully initialized instance. Builds count instances; returns an
        /// empty list when count is 0 or less.
        /// </summary>
        private List<IDSSPlugin> CreatePluginList(PluginDescription pluginDesc, int count)
        {
            var pluginList = new List<IDSSPlugin>();
            for (int i = 0; i < count; i++)
            {
                var plugin = CreatePluginFromDescription(pluginDesc);
                pluginList.Add(plugin);
            }
            return pluginList;
        }

        /// <summary>
        /// Создает классы, реализующие IDssPlugin, и передает им параметры их инициализации
        /// </summary>
        /// <param name="pluginTypeDesc"></param>
        /// <returns>Объект плагина</returns>
        private IDSSPlugin CreatePluginObjectFromDescription(PluginTypeDescription pluginTypeDesc)
        {
            // The type cache is keyed by the type description ID and filled on first use, so the
            // reflection lookup and constructor search run once per type ID for the life of the
            // factory. Later changes to the type's assembly name or class in the store are not
            // picked up until a new factory is made.
            if (!pluginTypeDict.TryGetValue(pluginTypeDesc.ID, out NotifierAndPluginTypeMetadata typeMetadata))
            {
                typeMetadata = ResolvePluginType(pluginTypeDesc);
                pluginTypeDict.Add(pluginTypeDesc.ID, typeMetadata);
            }

            try
            {
                // Uses the parameterless constructor found in ResolvePluginType; it may be
                // non-public. An exception thrown by the plugin's constructor comes wrapped in
                // TargetInvocationException and is wrapped again here.
                return (IDSSPlugin)typeMetadata.ctrDefaultInfo.Invoke(new object[] { });
            }
            catch (Exception exc)
            {
                throw new DSSNotificationException(string.Format(Resources.ErrMsgPluginObjectCreateFail, pluginTypeDesc.AssemblyQualifiedTypeName), exc);
            }
        }

        /// <summary>
        /// Создать отправщик из десриптора и инициализировать его переданными плагинами
        /// </summary>
        /// <param name="notifierDesc">Дескриптор отправщика</param>
        /// <param name="settings">Настройки отправщика</param>
        /// <param name="transportPlugins">Траспортные плагины</param>
        /// <param name="formatterPlugins">Плагины форматирования</param>
        /// <returns></returns>
        private INotifier CreateNotifierFromDescription(NotifierDescription notifierDesc, IReadOnlyDictionary<string, string> settings, List<IDSSPlugin> transportPlugins, List<IDSSPlugin> formatterPlugins)
        {
            if (notifierDesc == null)
                throw new ArgumentNullException("notifierDesc");
            if (settings == null)
                throw new ArgumentNullException("settings");
            if (transportPlugins == null)
                throw new ArgumentNullException("transportPlugins");
            if (formatterPlugins == null)
                throw new ArgumentNullException("formatterPlugins");

            // Same caching rule as for plugin types: the first lookup for a type ID resolves it,
            // and later calls reuse the stored constructor.
            if (!notifierTypeDict.TryGetValue(notifierDesc.Type.ID, out NotifierAndPluginTypeMetadata typeMetadata))
            {
                typeMetadata = ResolveNotifierType(notifierDesc.Type);
                notifierTypeDict.Add(notifierDesc.Type.ID, typeMetadata);
            }

            INotifier notifier;
            try
            {
                // The arguments must follow the constructor signature found in
                // ResolveNotifierType: settings, then transport plugins, then formatter plugins.
                // The settings object passed in must be a SerializableDictionary at runtime, or
                // Invoke throws ArgumentException, which is wrapped below.
                notifier = (INotifier)typeMetadata.ctrInfo.Invoke(new object[] { settings, transportPlugins, formatterPlugins });
                // The logs are set after construction, so the notifier's constructor cannot use
                // them.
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

        /// <summary>
        /// Находит информацию о фактическом типе плагина в сборке, так же проверяет, 
        /// что тип реализует интерфейс плагина (а для плагина форматирования - интерфейс форматирования сообщений)
        /// и имеет конструктор по умолчанию.
        /// </summary>
        /// <param name="typeDesc"></param>
        /// <returns></returns>
        private NotifierAndPluginTypeMetadata ResolvePluginType(PluginTypeDescription typeDesc)
        {
            var resultMetadata = ResolveTypeBase(typeDesc, dssPluginInterfaceType);

            if (typeDesc.Type == PluginTypeEnum.Formatter)
            {
                if (!dssFormatterInterfaceType.IsAssignableFrom(resultMetadata.type))
                {
                    //Тип не является форматом сообщения
                    throw new DSSNotificationException(string.Format(Resources.ErrMsgNotifierOrPluginInterfaceNotImplemented, typeDesc.AssemblyQualifiedTypeName, dssFormatterInterfaceType.AssemblyQualifiedName));
                }
            }

            // NonPublic is included, so a plugin may hide its parameterless constructor.
            ConstructorInfo pluginCtrDefaultInfo = resultMetadata.type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                                                                                                                null, new Type[] { }, null);
            if (pluginCtrDefaultInfo == null)
            {
                throw new DSSNotificationException(string.Format(Resources.ErrMsgNotifierOrPluginCtrDefaultNotFound, resultMetadata.type.AssemblyQualifiedName));
            }

            resultMetadata.ctrDefaultInfo = pluginCtrDefaultInfo;

            return resultMetadata;
        }

        /// <summary>
        /// Находит информацию о фактическом типе оповещения в сборке, так же проверяет, 
        /// что тип реализует интерфейс оповещения и имеет конструктор,
        /// принимающий настройки, транспортные плагины и плагины форматирования.
        /// </summary>
        /// <param name="typeDesc"></param>
        /// <returns></returns>
        private NotifierAndPluginTypeMetadata ResolveNotifierType(TypeDescription typeDesc)
        {
            var baseInfo = ResolveTypeBase(typeDesc, dssNotifierInterfaceType);
            // A notifier class must declare a constructor taking these exact three parameter types
            // in this order.
            var controllerArgs = new Type[] { typeof(SerializableDictionary), typeof(List<IDSSPlugin>), typeof(List<IDSSPlugin>) };
            var ctrInfo = baseInfo.type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, controllerArgs, null);
            if (ctrInfo == null)
            {
                throw new DSSNotificationException(string.Format(Resources.ErrMsgNotifierCtrNotFound, baseInfo.type.AssemblyQualifiedName));
            }
            baseInfo.ctrInfo = ctrInfo;
            return baseInfo;
        }

        private NotifierAndPluginTypeMetadata ResolveTypeBase(TypeDescription typeDesc, Type interfaceToCheck)
        {
            // Type name lookup ignores case (ignoreCase is true) and returns null instead of
            // throwing (throwOnError is false), so a missing type becomes the
            // DSSNotificationException below. Assemblies are found through
            // assemblyResolverIntrenal.
            Type notifierType = Type.GetType(typeDesc.AssemblyQualifiedTypeName, assemblyResolverIntrenal, null, false, true);
            if (notifierType == null)
            {
                throw new DSSNotificationException(string.Format(Resources.ErrMsgNotifierOrPluginTypeNotFound, typeDesc.TypeName, typeDesc.AssemblyName));
            }

            // Interfaces and value types are rejected here because only a class can be built
            // through the constructor lookups that follow.
            if (!notifierType.IsClass)
            {
                throw new DSSNotificationException(string.Format(Resources.ErrMsgNotifierOrPluginTypeIsNotClass, typeDesc.AssemblyQualifiedTypeName));
            }
            
            if (!interfaceToCheck.IsAssignableFrom(notifierType))
            {
                //Тип не является оповещением
                throw new DSSNotificationException(string.Format(Resources.ErrMsgNotifierOrPluginInterfaceNotImplemented, typeDesc.AssemblyQualifiedTypeName, interfaceToCheck.AssemblyQualifiedName));
            }

            var notifierAndPlugin = new NotifierAndPluginTypeMetadata()
            {
                type = notifierType,
            };
            return notifierAndPlugin;
        }

        private string FormatNotifierOrPluginSettings(SerializableDictionary settings)
        {
            if (settings == null)
            {
                return string.Empty;
            }

            StringBuilder sb = new StringBuilder();
            foreach (var keyValuePair in settings)
            {
                sb.Append(keyValuePair.Key + ":" + keyValuePair.Value + ";");
            }

            return sb.ToString();
        }
        #endregion

        /// <summary>
        /// Установить состояние "Вкл/Откл" отправщика
        /// </summary>
        /// <param name="notifierId">Уникальный идентификатор отправщика</param>
        /// <param name="isEnabled">True - включить отправщик, False - отключить отправщик</param>
        public void SetNotifierState(int notifierId, bool isEnabled)
        {
            try
            {
                var notifierState = new SerializableDictionary { { "Enabled", isEnabled.ToString() } };
                // The flag passed here is the same one as the merge argument of
                // SetNotifierSettings, so only the Enabled key is merged and the other settings
                // stay as they are. The change reaches a manager that already exists only after a
                // new factory builds a new one.
                dataManager.SetNotifierSettings(notifierId, notifierState, true);
                eventLog.HandleInfo(NotificationActionsEnum.NotifierChangeSettings, string.Format(Resources.EtwLogInfoMsgNotifierChangeState, notifierId, isEnabled ? "включен" : "отключен"));
            }
            catch (Exception exc)
            {
                eventLog.HandleError(NotificationActionsEnum.NotifierChangeSettings, string.Format(Resources.EtwLogErrorMsgNotifierChangeState, notifierId, isEnabled ? "включен" : "отключен"), exc);
                throw;
            }
        }

        /// <summary>
        /// Зарегистрировать типа оповещения и оповещение, основываясь также на переданных плагинах
        /// </summary>
        /// <param name="settings">Настройки оповещения в виде словаря ключ/значение</param>
        /// <param name="notifierClass">Имя класса реализации отправщика (без имени сборки)</param>
        /// <param name="notifierType">Тип оповещения</param>
        /// <param name="transportPluginId">Идентификатор транспортного плагина оповещения</param>
        /// <param name="formatterPluginId">Идентификатор плагина форматирования оровещения</param>
        /// <returns>Уникальный идентификатор добавленного оповещения</returns>
        public int RegisterNotifier(SerializableDictionary settings, string notifierClass, DestinationTypeEnum notifierType, int transportPluginId, int formatterPluginId)
        {
            // isNew is true only when this call created the type record; only such a record is
            // removed if registering the notifier fails, so a type that already existed stays in
            // place.
            var notifierTypeId = dataManager.RegisterNotifierType(notifierClass, notifierType, out bool isNew);

            try
            {
                return RegisterNotifier(settings, notifierTypeId, transportPluginId, formatterPluginId);
            }
            catch
            {
                try
                {
                    if (isNew)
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
        /// Зарегистрировать новое оповещение в хранилище данных
        /// </summary>
        /// <param name="settings">Настройки оповещения в виде словаря ключ/значение</param>
        /// <param name="notifierTypeId">Уникальный идентификатор типа оповещения</param>
        /// <param name="transportPluginId">Идентификатор транспортного плагина оповещения</param>
        /// <param name="formatterPluginId">Идентификатор плагина форматирования оровещения</param>
        /// <returns>Уникальный идентификатор добавленного оповещения</returns>
        public int RegisterNotifier(SerializableDictionary settings, int notifierTypeId, int transportPluginId, int formatterPluginId)
        {
            // A null settings object is replaced, so a stored notifier always gets at least a
            // ThreadCount entry.
            if (settings == null)
            {
                settings = new SerializableDictionary();
            }

            try
            {
                if (settings.ContainsKey("ThreadCount"))
                {
                    // ThreadCount is checked at registration too, so a bad value is refused here
                    // and does not fail later in Initialize. Only the parse is checked; zero and
                    // negative values are stored.
                    if (!int.TryParse(settings["ThreadCount"], out int _))
                    {
                        throw new DSSNotificationException(string.Format(Resources.ErrMsgInvalidNotifierSettingsParam, "ThreadCount", settings["ThreadCount"]));
                    }
                }
                else
                {
                    // This adds the default to the caller's own dictionary when one was passed in.
                    settings.Add("ThreadCount", 1.ToString());
                }

                int id = dataManager.RegisterNotifier(settings, notifierTypeId, transportPluginId, formatterPluginId);
                eventLog.HandleInfo(NotificationActionsEnum.NotifierRegister, string.Format(Resources.EtwLogInfoMsgNotifierRegistered, id, notifierTypeId, FormatNotifierOrPluginSettings(settings), transportPluginId, formatterPluginId));
                return id;
            }
            catch (Exception exc)
            {
                eventLog.HandleError(NotificationActionsEnum.NotifierRegister, string.Format(Resources.EtwLogErrorMsgNotifierRegistered, notifierTypeId.ToString()), exc);
                throw;
            }
        }

        /// <summary>
        /// Зарегистрировать новое оповещение в хранилище данных
        /// </summary>
        /// <param name="settings">Настройки оповещения в виде словаря ключ/значение</param>
        /// <param name="notifierType">Тип оповещения</param>
        /// <param name="transportPluginId">Идентификатор транспортного плагина оповещения</param>
        /// <param name="formatterPluginId">Идентификатор плагина форматирования оровещения</param>
        /// <returns>Уникальный идентификатор добавленного оповещения</returns>
        public int RegisterNotifier(SerializableDictionary settings, DestinationTypeEnum notifierType, int transportPluginId, int formatterPluginId)
        {
            int notifierTypeId;

            // These IDs are fixed notifier type IDs in the store; each enum value must keep the ID
            // that its type record has there. Values not listed here throw ArgumentException.
            switch (notifierType)
            {
                case DestinationTypeEnum.SMS:
                    notifierTypeId = 1;
                    break;
                case DestinationTypeEnum.Email:
                    notifierTypeId = 2;
                    break;
                case DestinationTypeEnum.Audit:
                    notifierTypeId = 3;
                    break;
                case DestinationTypeEnum.SimAuth:
                    notifierTypeId = 4;
                    break;
                case DestinationTypeEnum.Ota:
                    notifierTypeId = 5;
                    break;
                case DestinationTypeEnum.AuthenticationResultCallback:
                    notifierTypeId = 6;
                    break;
                case DestinationTypeEnum.APN:
                    notifierTypeId = 7;
                    break;
                case DestinationTypeEnum.FCM:
                    notifierTypeId = 8;
                    break;
                default:
                    throw new ArgumentException($"Тип подуля оповещения {notifierType} не поддерживается");
            }

            return RegisterNotifier(settings, notifierTypeId, transportPluginId, formatterPluginId);
        }

        /// <summary>
        /// Удалить отправщик
        /// </summary>
        /// <param name="notifierId">Уникальный идентификатор отправщика</param>
        public void UnregisterNotifier(int notifierId)
        {
            try
            {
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
        /// Изменить настройки оповещения
        /// </summary>
        /// <param name="notifierId">Уникальный идентификатор оповещения</param>
        /// <param name="settings">Настройки оповещения в виде словаря ключ/значение</param>
        /// <param name="merge">True - слияние с текущими настройками, False - перезапись существующих настроек</param>
        public void SetNotifierSettings(int notifierId, SerializableDictionary settings, bool merge)
        {
            try
            {
                dataManager.SetNotifierSettings(notifierId, settings, merge);
                eventLog.HandleInfo(NotificationActionsEnum.NotifierChangeSettings, string.Format(Resources.EtwLogInfoMsgNotifierChangeSetting, notifierId, merge ? "слияние" : "перезапись", FormatNotifierOrPluginSettings(settings)));
            }
            catch (Exception exc)
            {
                eventLog.HandleError(NotificationActionsEnum.NotifierChangeSettings, string.Format(Resources.EtwLogErrorMsgNotifierChangeSetting, notifierId), exc);
                throw;
            }
        }

        /// <summary>
        /// Привязать плагин форматирования к событию оповещения
        /// </summary>
        /// <param name="notifierId">Уникальный идентификатор события</param>
        /// <param name="newFormatterId">Уникальный идентификатор плагина форматирования</param>
        public void SetNotifierFormatterPlugin(int notifierId, int newFormatterId)
        {
            try
            {
                // null leaves the transport plugin as it is; only the formatter plugin is
                // replaced.
                dataManager.SetNotifierPlugin(notifierId, null, newFormatterId);
                eventLog.HandleInfo(NotificationActionsEnum.NotifierChangeSettings, string.Format(Resources.EtwLogInfoMsgNotifierChangeSetting, notifierId, "Плагин форматирования", newFormatterId));
            }
            catch (Exception exc)
            {
                eventLog.HandleError(NotificationActionsEnum.NotifierChangeSettings, string.Format(Resources.EtwLogErrorMsgNotifierChangeSetting, notifierId), exc);
                throw;
            }
        }

        /// <summary>
        /// Привязать траспортный плагин к событию оповещения
        /// </summary>
        /// <param name="notifierId">Уникальный идентификатор события</param>
        /// <param name="newTrasportId">Уникальный идентификатор траспортного плагина</param>
        public void SetNotifierTransportPlugin(int notifierId, int newTrasportId)
        {
            try
            {
                // null leaves the formatter plugin as it is; only the transport plugin is
                // replaced.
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
        /// Изменить настройки событий, на основании файла с настройками 
        /// Используется для пакетной установки (MSI или PS скриптов)
        /// </summary>
        /// <param name="fileName">Полный путь и имя файла с настройками</param>
        public void SetEventSettings(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentNullException("fileName");

            var errors = new List<Exception>();
            // The file is JSON that is read into an EventCollection. A read or parse error throws
            // at once, before any event is changed. Events are matched by EventType, not by ID.
            EventCollection events = JsonConvert.DeserializeObject<EventCollection>(File.ReadAllText(fileName));
            foreach (var newEventDesc in events)
            {
                var oldEventDesc = Events.FirstOrDefault(x => x.EventType == newEventDesc.EventType);
                if (oldEventDesc == null)
                {
                    // An unknown event type does not stop the run; the error is collected and all
                    // remaining events are still processed.
                    errors.Add(new DSSNotificationException(string.Format(Resources.ErrMsgEventNotFoundByType, newEventDesc.EventType)));
                    continue;
                }
                try
                {
                    oldEventDesc.NotificationEnabled = newEventDesc.NotificationEnabled;
                    oldEventDesc.AdminNotifyEnabled = newEventDesc.AdminNotifyEnabled;
                    oldEventDesc.AllowedDestinations = newEventDesc.AllowedDestinations;
                    oldEventDesc.AuditEnabled = newEventDesc.AuditEnabled;

                }
                catch (Exception innerExc)
                {
                    eventLog.HandleError(NotificationActionsEnum.NotifierChangeSettings, string.Format(Resources.EtwLogErrorMsgEventChange, oldEventDesc.EventType.ToString(), oldEventDesc.ID), innerExc);
                    errors.Add(new DSSNotificationException(Resources.ErrMsgEventUpdateFail, innerExc));
                    continue;
                }
                // A failure in the store here is not collected; it stops the loop, and events
                // before it are already saved.
                dataManager.SetEventSettings(oldEventDesc);
                eventLog.HandleInfo(NotificationActionsEnum.EventChangeSettings, string.Format(Resources.EtwLogInfoMsgEventChange, oldEventDesc.EventType, oldEventDesc.ID, oldEventDesc.NotificationEnabled ? "включено" : "отключено", oldEventDesc.AdminNotifyEnabled ? "включено" : "отключено", oldEventDesc.AuditEnabled ? "включено" : "отключено"));
            }
            eventLog.HandleInfo(NotificationActionsEnum.EventChangeSettings, Resources.EtwLogInfoMsgEventsChangeFromFile);

            // All collected errors, with every inner exception message, are joined into one
            // exception, one message per line, after the valid events have been saved.
            if (errors.Count != 0)
            {
                var sb = new StringBuilder();
                foreach (Exception error in errors)
                {
                    for (Exception exc = error; exc != null; exc = exc.InnerException)
                    {
                        sb.AppendLine(exc.Message);
                    }
                }
                throw new DSSNotificationException(sb.ToString());
            }
        }

        /// <summary>
        /// Изменить настройки события
        /// </summary>
        /// <param name="eventDesc">События, содержащих в себе новые настройки</param>
        /// <remarks>При записи в БД происходит поиск по ID, переданного события</remarks>
        public void SetEventSettings(EventDescription eventDesc)
        {
            // The record to change is found by eventDesc.ID, so the ID must belong to an existing
            // event.
            dataManager.SetEventSettings(eventDesc);
            eventLog.HandleInfo(NotificationActionsEnum.EventChangeSettings, string.Format(Resources.EtwLogInfoMsgEventChange,
                eventDesc.EventType.ToString(), eventDesc.ID, eventDesc.NotificationEnabled ? "включено" : "отключено", eventDesc.AdminNotifyEnabled ? "включено" : "отключено", eventDesc.AuditEnabled ? "включено" : "отключено"));
        }

        /// <summary>
        /// Изменить шаблон события
        /// </summary>
        /// <param name="templateDesc">Новые настройки шаблона</param>
        /// <remarks>При записи в БД происходит поиск по ID, переданного события</remarks>
        public void SetTemplate(FormatterTemplateDescription templateDesc)
        {
            dataManager.SetTemplate(templateDesc);
            eventLog.HandleInfo(NotificationActionsEnum.TemplateChangeSettings, string.Format(Resources.EtwLogInfoMsgTemplateChange, templateDesc.ID.ToString(),
                templateDesc.Event.EventType.ToString(), templateDesc.Recipient.ToString(), templateDesc.Destination.ToString(), templateDesc.Template));
        }

        /// <summary>
        /// Добавить новый шаблон события
        /// </summary>
        /// <param name="templateDesc">Новые настройки шаблона</param>
        public void AddTemplate(FormatterTemplateDescription templateDesc)
        {
            dataManager.AddTemplate(templateDesc);
            eventLog.HandleInfo(NotificationActionsEnum.TemplateChangeSettings, string.Format(Resources.EtwLogInfoMsgTemplateChange, templateDesc.ID.ToString(),
                templateDesc.Event.EventType.ToString(), templateDesc.Recipient.ToString(), templateDesc.Destination.ToString(), templateDesc.Template));
        }


        /// <summary>
        /// Resolve assembly (default) by associated product.
        /// </summary>
        /// <param name="assemblyName">Assembly name.</param>
        /// <returns></returns>
        private static Assembly DefaultAssemblyResolver(AssemblyName assemblyName)
        {
            if (assemblyName == null)
            {
                throw new ArgumentNullException("assemblyName");
            }

            // An assembly already loaded is matched by simple name only, ignoring case; version
            // and public key are not compared.
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                AssemblyName assemblyNameFromWhile = new AssemblyName(assembly.FullName);
                if (assemblyNameFromWhile.Name.Equals(assemblyName.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    return assembly;
                }
            }

            Array productTypes = Enum.GetValues(typeof(MsiManager.ProductType));
            MsiManager msiParser = null;
            // Each product type is tried in enum order, and the first installed one gives the
            // plugin folder. If none is installed, null is returned and type lookup fails.
            foreach (var type in productTypes)
            {
                msiParser = new MsiManager((MsiManager.ProductType)type);
                if (msiParser.IsInstalled)
                {
                    break;
                }
            }

            if (msiParser == null || !msiParser.IsInstalled)
            {
                return null;
            }

            // InstallDirectory is joined to "Plugins" without a separator, so it must end with
            // one. Each folder directly under Plugins is searched for a file named after the
            // assembly with .dll added, and the first match is loaded.
            var directories = Directory.GetDirectories(msiParser.InstallDirectory + "Plugins");
            foreach (var dir in directories)
            {
                var assemblyFileName = dir + "\\" + assemblyName.Name + ".dll";
                if (File.Exists(assemblyFileName))
                {
                    return Assembly.LoadFile(assemblyFileName);
                }
            }

            return null;
        }

        public void Dispose()
        {
            // Dispose runs once; later calls do nothing. Cached plugins are not disposed here.
            if (!disposed)
            {
                managerInstance?.Dispose();
                disposed = true;
            }
        }

        /// <summary>
        /// Сведения о найденном типе оповещения или плагина
        /// </summary>
        private class NotifierAndPluginTypeMetadata
        {
            public Type type;
            public ConstructorInfo ctrDefaultInfo;
            public ConstructorInfo ctrInfo;
        }
    }
}
