/*
 * Builds and starts a service host: it checks the site and application names, owns a LightInject
 * container, and exposes loaded registry and configuration managers plus a logger. Start runs
 * everything in a fixed order. It creates and initialises the registry manager, loads
 * configuration, registers both managers and the logger factory, then runs the overridable
 * configuration steps. Derived classes supply the configuration manager, the logger factory, the
 * logging setup and the IoC registrations through abstract methods. A side store of retained
 * instances keyed by type can be filled before Start, and the Cleanup step at the end of Start
 * disposes the scoped ones.
 */
using System.Collections.Generic;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Utils.Logging;
using NortaVio.DSS.Common.Utils.RegistryManagers;
using LightInject;
using System;

namespace NortaVio.DSS.Common.Utils.Host
{
    /// <summary>
    /// TRegistryManager needs a parameterless constructor because Start creates it with new()
    /// before the configuration manager exists.
    /// </summary>
    public abstract class ServiceHostBuilderBase<TRegistryManager, TConfigurationManager> : IServiceHostBuilder
        where TRegistryManager : DssRegistryManager, new()
        where TConfigurationManager : IInstanceConfigurationManager
    {
        /// <summary>
        /// Keyed by the static type argument given to RetainSingleton, not by the runtime type of
        /// the instance; these instances are never disposed here.
        /// </summary>
        private readonly IDictionary<Type, object> retainedSingletons = new Dictionary<Type, object>();

        /// <summary>
        /// Looked up before retainedSingletons in GetRetainedService and disposed by Cleanup, so an
        /// entry here shadows a singleton retained under the same type.
        /// </summary>
        private readonly IDictionary<Type, object> retainedScoped = new Dictionary<Type, object>();

        protected ServiceHostBuilderBase(
            string siteId, 
            string applicationName, 
            IServiceContainer container = null)
        {
            // Both names are required because they are joined into ApplicationId and passed to the
            // registry manager in Start; null and "" are rejected alike.
            if (string.IsNullOrEmpty(siteId))
            {
                throw new ArgumentException("SiteId must be non empty", nameof(siteId));
            }

            if (string.IsNullOrEmpty(applicationName))
            {
                throw new ArgumentException("ApplicationName must be non empty", nameof(applicationName));
            }

            SiteId = siteId;
            ApplicationName = applicationName;
            // For example, siteId "site1" and applicationName "app" give ApplicationId
            // "site1/app".
            ApplicationId = SiteId + "/" + ApplicationName;
            // A caller-supplied container is used as is; only the fallback container routes
            // LightInject's own log entries into Log, with Warning kept as Warning and every other
            // level logged as Information.
            AvaibleServices = container ?? new ServiceContainer(new ContainerOptions()
            {
                LogFactory = x => entry =>
                {
                    if (entry.Level == LightInject.LogLevel.Warning)
                    {
                        Log(entry.Message, Logging.LogLevel.Warning);
                    }
                    else
                    {
                        Log(entry.Message, Logging.LogLevel.Information);
                    }
                }
            });
        }

        /// <summary>
        /// Контейнер с зависимостями
        /// </summary>
        public IServiceContainer AvaibleServices { get; protected set; }

        public string ApplicationId { get; private set; }

        public string SiteId { get; private set; }

        public string ApplicationName { get; private set; }

        public event EventHandler<ServiceHostBuilderOpenedEventArgs> Opened;

        public event EventHandler<ServiceHostBuilderClosedEventArgs> Closed;

        public ILogger Logger { get; private set; }

        public ILoggerFactory LoggerFactory { get; private set; }

        public TRegistryManager RegistryManager { get; protected set; }

        public TConfigurationManager ConfigurationManager { get; protected set; }
        
        #region Retained Services

        /// <summary>
        /// Dictionary.Add throws ArgumentException if a singleton was already retained for the same
        /// T; the key is typeof(T), so RetainSingleton&lt;IFoo&gt;(x) is only found by
        /// GetRetainedService&lt;IFoo&gt;().
        /// </summary>
        public void RetainSingleton<T>(T instance)
        {
            this.retainedSingletons.Add(typeof(T), instance);
        }

        /// <summary>
        /// Same rule as RetainSingleton, but these instances are disposed by Cleanup at the end of
        /// Start.
        /// </summary>
        public void RetainScoped<T>(T instance)
        {
            this.retainedScoped.Add(typeof(T), instance);
        }

        /// <summary>
        /// Searches the scoped store first, then the singleton store, and returns default(T) (null
        /// for reference types) when neither holds a usable value.
        /// </summary>
        public T GetRetainedService<T>()
        {
            object s;
            if (this.retainedScoped.TryGetValue(typeof(T), out s))
            {
                // The is-check fails for a stored null, so a null scoped entry falls through to
                // the singleton store instead of being returned.
                if (s is T)
                {
                    T typedService = (T)s;
                    return typedService;
                }
            }

            if (this.retainedSingletons.TryGetValue(typeof(T), out s))
            {
                if (s is T)
                {
                    T typedService = (T)s;
                    return typedService;
                }
            }

            return default(T);
        }

        #endregion

        protected virtual void OnOpened()
        {
            this.Opened?.Invoke(this, new ServiceHostBuilderOpenedEventArgs(AvaibleServices));
        }

        protected virtual void OnClosed()
        {
            this.Closed?.Invoke(this, new ServiceHostBuilderClosedEventArgs(AvaibleServices));
        }

        /// <summary>
        /// Steps must keep this order: configuration has to load before anything is registered, the
        /// logger must exist before the step logs, and IoC steps run before logging and custom
        /// setup.
        /// </summary>
        public void Start()
        {
            var registryManager = new TRegistryManager();
            // The registry manager is initialised before CreateConfigurationManager receives it,
            // so derived classes can read registry data there.
            registryManager.Init(SiteId, ApplicationName, false);
            var configurationManager = CreateConfigurationManager(registryManager);
            // On failure nothing has been registered and the managers are not published; the
            // exception carries the aggregated error text.
            if (!configurationManager.LoadConfiguration())
            {
                throw new ConfigurationManagerException(configurationManager.AggregatedErrorMessage, "Ошибка загрузки и чтения конфигурации.");
            }

            // Registered before the IoC steps so that ConfigureIoC and later registrations can
            // resolve both managers from the container.
            AvaibleServices.RegisterInstance(typeof(TRegistryManager), registryManager);
            AvaibleServices.RegisterInstance(typeof(TConfigurationManager), configurationManager);
            RegistryManager = registryManager;
            ConfigurationManager = configurationManager;

            var loggerFactory = CreateLoggerFactory(configurationManager);
            // When a derived class returns null, neither ILoggerFactory nor the open generic
            // ILogger<> is registered, Logger stays null and every Log call is silently skipped.
            if (loggerFactory != null)
            {
                AvaibleServices.RegisterInstance<ILoggerFactory>(loggerFactory);
                AvaibleServices.RegisterScoped(typeof(ILogger<>), typeof(Logger<>));
            }

            // Called even with null; SetLoggerFactory then leaves the current Logger and
            // LoggerFactory as they were.
            SetLoggerFactory(loggerFactory);

            Log("Application starting.", Logging.LogLevel.Information);

            LogAndExecuteConfigurationStep(() => Prepare(), "Prepare");
            LogAndExecuteConfigurationStep(() => PreConfigureIoC(AvaibleServices), "PreConfigureIoC");
            LogAndExecuteConfigurationStep(() => ConfigureIoC(AvaibleServices), "ConfigureIoC");
            LogAndExecuteConfigurationStep(() => PostConfigureIoC(AvaibleServices), "PostConfigureIoC");

            TracingConfiguration tracingConfiguration = null;
            // Trace listeners are set up only when the configuration manager also provides tracing
            // settings; otherwise ConfigureLogging receives null.
            if (configurationManager is ITracingConfigurationProvider traceableConfig)
            {
                tracingConfiguration = traceableConfig.TracingConfiguration;
                tracingConfiguration.ConfigureTraceListeners();
            }

            LogAndExecuteConfigurationStep(() => ConfigureLogging(loggerFactory, tracingConfiguration), "ConfigureLogging");

            LogAndExecuteConfigurationStep(() => ConfigureCustom(), "ConfigureCustom");

            // Runs last, so instances retained as scoped are disposed as soon as startup finishes.
            LogAndExecuteConfigurationStep(() => Cleanup(), "Cleanup");

            Log("Application started.", Logging.LogLevel.Information);
        }

        /// <summary>
        /// Logger is created for the runtime type of the derived builder, so log entries carry the
        /// concrete class.
        /// </summary>
        public virtual void SetLoggerFactory(ILoggerFactory loggerFactory)
        {
            if (loggerFactory != null)
            {
                LoggerFactory = loggerFactory;
                Logger = loggerFactory.CreateLogger(GetType());
            }
        }

        protected virtual void Prepare()
        {
            DisableXmlLegacySettingsHelper.DisableXmlLegacySettings();
        }

        /// <summary>
        /// Any later registration without an explicit lifetime gets PerScopeLifetime; this is why
        /// PreConfigureIoC runs before ConfigureIoC.
        /// </summary>
        protected virtual void PreConfigureIoC(IServiceContainer container)
        {
            if (container != null)
            {
                container.SetDefaultLifetime<PerScopeLifetime>();
            }
        }

        protected abstract TConfigurationManager CreateConfigurationManager(TRegistryManager registryManager);

        protected abstract ILoggerFactory CreateLoggerFactory(TConfigurationManager configurationManager);

        public abstract void ConfigureLogging(ILoggerFactory loggerFactory, TracingConfiguration tracingConfiguration);

        protected abstract void ConfigureIoC(IServiceContainer container);

        protected virtual void PostConfigureIoC(IServiceContainer container)
        {
        }

        protected virtual void ConfigureCustom()
        {
        }

        /// <summary>
        /// If the action throws, the "ended" message is not logged and the exception leaves Start,
        /// so later steps do not run.
        /// </summary>
        protected void LogAndExecuteConfigurationStep(Action action, string stepName)
        {
            Log($"Configuration step '{stepName}' started.", Logging.LogLevel.Information);
            action();
            Log($"Configuration step '{stepName}' ended.", Logging.LogLevel.Information);
        }

        /// <summary>
        /// Trace and Debug both go to verbose output, None and any unlisted value go to
        /// information; with no Logger nothing is written.
        /// </summary>
        protected virtual void Log(string message, Logging.LogLevel level = Logging.LogLevel.Information)
        {
            switch (level)
            {
                case Logging.LogLevel.Trace:
                case Logging.LogLevel.Debug:
                    Logger?.WriteVerbose(message);
                    break;
                case Logging.LogLevel.Information:
                case Logging.LogLevel.None:
                    Logger?.WriteInformation(message);
                    break;
                case Logging.LogLevel.Warning:
                    Logger?.WriteWarning(message);
                    break;
                case Logging.LogLevel.Error:
                    Logger?.WriteError(message);
                    break;
                case Logging.LogLevel.Critical:
                    Logger?.WriteCritical(message);
                    break;
                default:
                    Logger?.WriteInformation(message);
                    break;
            }
        }

        /// <summary>
        /// Makes Cleanup dispose retained scoped instances at most once, even if a derived class
        /// calls it again.
        /// </summary>
        private bool disposedValue = false;

        protected virtual void Cleanup()
        {
            if (!this.disposedValue)
            {
                // Only scoped entries are disposed; entries stay in the dictionary, so
                // GetRetainedService can still return an already disposed instance.
                foreach (var retainedService in this.retainedScoped)
                {
                    if (retainedService.Value is IDisposable disposable)
                    {
                        disposable.Dispose();
                    }
                }

                this.disposedValue = true;
            }
        }
    }
}
