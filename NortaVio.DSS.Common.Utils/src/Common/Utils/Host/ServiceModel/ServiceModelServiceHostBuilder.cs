/*
 * Prepares the base service host builder for services hosted in IIS/WAS, using the site id and
 * application name from the current hosting environment. The constructor requires a host with a
 * non-null CompositionRoot and routes the host's Opened and Closed events to OnOpened and
 * OnClosed. After the base IoC setup, the composition root gets a per-instance-context scope
 * manager provider. Logging configuration is overridden to do nothing.
 */
using System;
using System.Web.Hosting;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Utils.Logging;
using NortaVio.DSS.Common.Utils.RegistryManagers;
using LightInject;

namespace NortaVio.DSS.Common.Utils.Host.ServiceModel
{
    /// <summary>
    /// Базовый класс для конфигурирования и запуска сервисов в IIS/WAS
    /// </summary>
    internal abstract class ServiceModelServiceHostBuilder<TRegistryManager, TConfigurationManager> : ServiceHostBuilderBase<TRegistryManager, TConfigurationManager>, IServiceModelServiceHostBuilder
        where TRegistryManager : DssRegistryManager, new()
        where TConfigurationManager : IInstanceConfigurationManager
    {
        protected ServiceModelServiceHostBuilder(DssServiceHostBase host)
            : this(host, HostingEnvironment.ApplicationHost.GetSiteID(), HostingEnvironment.ApplicationID.Substring(HostingEnvironment.ApplicationID.LastIndexOf('/') + 1)) { }

        protected ServiceModelServiceHostBuilder(DssServiceHostBase host, string siteId, string applicationName)
            : base(siteId, applicationName, null)
        {
            Host = host ?? throw new ArgumentNullException(nameof(host));
            AvaibleServices = Host.CompositionRoot;
            if(AvaibleServices == null)
            {
                throw new ArgumentException($"The { nameof(Host.CompositionRoot) } property of the { nameof(Host) } object must be non null", nameof(host));
            }
            Host.Opened += (sender, args) => OnOpened();
            Host.Closed += (sender, args) => OnClosed();
        }

        public DssServiceHostBase Host { get; private set; }

        protected override void PostConfigureIoC(IServiceContainer container)
        {
            base.PostConfigureIoC(container);
            // Runs after the base step, then assigns this provider on the composition root.
            AvaibleServices.ScopeManagerProvider = new PerInstanceContextScopeManagerProvider();
        }

        /// <summary>
        /// The empty override means this builder does no logging setup.
        /// </summary>
        public override void ConfigureLogging(ILoggerFactory loggerFactory, TracingConfiguration tracingConfiguration)
        {
        }
    }
}
