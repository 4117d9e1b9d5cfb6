/*
 * Builds the configuration of an ASP.NET MVC application on top of the shared service host
 * builder. It publishes the logger and configuration manager in application state, registers
 * per-request scoping and the error filter in the LightInject container, and wires MVC resolution
 * and filters to that container. ConfigureCustom fixes the MVC order: ConfigureMvc, then
 * customization when a custom configuration manager exists, then ConfigureMvcCustom. Subclasses
 * supply the logger, the custom configuration manager and its handling, and may override routes,
 * bundles and global filters.
 */
using LightInject;
using LightInject.Web;
using NortaVio.DSS.Common.Utils;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Utils.Host;
using NortaVio.DSS.Common.Utils.Logging;
using LogLevel = NortaVio.DSS.Common.Utils.Logging.LogLevel;
using NortaVio.DSS.Common.Utils.RegistryManagers;
using NortaVio.DSS.Common.Web.Applications;
using NortaVio.DSS.Common.Web.Attributes;
using System;
using System.Linq;
using System.Security.Claims;
using System.Web.Helpers;
using System.Web.Hosting;
using System.Web.Mvc;
using System.Web.Optimization;
using System.Web.Routing;

namespace NortaVio.DSS.Common.Web
{
    /// <summary>
    /// Класс для построения конфигурации MVC приложения.
    /// </summary>
    /// <typeparam name="TRegistryManager">Тип менеджера реестра системы.</typeparam>
    /// <typeparam name="TConfigurationManager"></typeparam>
    public abstract class MvcServiceHostBuilder<TRegistryManager, TConfigurationManager>
        : ServiceHostBuilderBase<TRegistryManager, TConfigurationManager>, IMvcServiceHostBuilder
        where TRegistryManager : DssRegistryManager, new()
        where TConfigurationManager : IInstanceConfigurationManager
    {
		public MvcServiceHostBuilder(DssWebApplication app, string siteId, string applicationName): base(siteId, applicationName)
		{
			// A null application fails at construction rather than later, when application state
			// is first written.
			this.App = app ?? throw new ArgumentNullException(nameof(app));
		}

		/// <summary>
		/// The application name is the last segment of ApplicationID: for "/ROOT/Portal",
		/// LastIndexOf finds the final slash and Substring yields "Portal"; with no slash, -1 + 1 =
		/// 0 keeps the whole ID.
		/// </summary>
		public MvcServiceHostBuilder(DssWebApplication app): this (app, HostingEnvironment.ApplicationHost.GetSiteID(), HostingEnvironment.ApplicationID.Substring(HostingEnvironment.ApplicationID.LastIndexOf('/') + 1))
        {
		}

		public DssWebApplication App { get; }

        /// <summary>
        /// Kept apart from the base Logger so Log can fall back to it.
        /// </summary>
        protected IWebEventLog WebLogger
        {
            get;
            private set;
        }

		/// <summary>
		/// Устанавливает фабрику логгеров для построения конфигурации.
		/// </summary>
		/// <param name="loggerFactory">Фабрика логгеров.</param>
		public override void SetLoggerFactory(ILoggerFactory loggerFactory)
		{
			// The base factory is set before CreateLogger runs; the new logger is then stored for
			// Log and published through SetLogger.
			base.SetLoggerFactory(loggerFactory);
            IWebEventLog logger = this.CreateLogger();
            this.WebLogger = logger;
			this.SetLogger(logger);
		}

        /// <summary>
        /// With an empty override, the base logging configuration never runs for this builder.
        /// </summary>
        public override void ConfigureLogging(ILoggerFactory loggerFactory, TracingConfiguration tracingConfiguration)
        {
			// DO NOTHING
        }
		protected override void PostConfigureIoC(IServiceContainer container)
        {
            base.PostConfigureIoC(container);
            // One shared DssHandleErrorAttribute per container; RegisterGlobalFilters resolves
            // this registration.
            container.Register<DssHandleErrorAttribute>(new PerContainerLifetime());
            // Scoped services then live for the length of one web request.
            this.AvaibleServices.ScopeManagerProvider = new PerWebRequestScopeManagerProvider();
        }

        protected virtual void SetLogger(IWebEventLog logger)
        {
            // Application state exposes the logger under "Logger" to code outside the container,
            // while the container registration serves injected consumers.
            this.App.Application["Logger"] = logger;
            this.AvaibleServices.RegisterInstance(logger);
        }

        protected override void Prepare()
        {
            base.Prepare();
            // Read after base.Prepare and published in application state under
            // "ConfigurationManager".
            TConfigurationManager configurationManager = this.ConfigurationManager;
            this.App.Application["ConfigurationManager"] = configurationManager;
        }

        protected abstract CustomConfigurationManager CreateCustomConfigurationManager();

        protected abstract IWebEventLog CreateLogger();

        protected virtual void ConfigureMvc()
        {
            // One resolver serves both MVC dependency resolution and view page activation, so
            // objects MVC creates and views come from AvaibleServices.
            DssMvcDependencyResolver mvcDependencyResolver = new DssMvcDependencyResolver(this.AvaibleServices);
            this.AvaibleServices.RegisterInstance<IViewPageActivator>(mvcDependencyResolver);
            DependencyResolver.SetResolver(mvcDependencyResolver);

            // The stock attribute provider is removed before DssMvcFilterProvider is added;
            // otherwise attribute filters would be returned twice, once without property
            // injection. ToArray copies the matches so the collection is not changed while it is
            // enumerated.
            foreach (var provider in FilterProviders.Providers.OfType<FilterAttributeFilterProvider>().ToArray())
            {
                FilterProviders.Providers.Remove(provider);
            }
            var filterProvider = new DssMvcFilterProvider(this.AvaibleServices);
            FilterProviders.Providers.Add(filterProvider);

            // Stops MVC from sending the X-AspNetMvc-Version response header.
            MvcHandler.DisableMvcResponseHeader = true;

            // Areas are registered before RegisterRoutes, so area routes come ahead of any routes
            // a subclass adds.
            AreaRegistration.RegisterAllAreas();
            RegisterGlobalFilters(GlobalFilters.Filters);
            RegisterRoutes(RouteTable.Routes);
            RegisterBundles(BundleTable.Bundles);

			// Anti-forgery tokens are tied to the Name claim alone, so identities without the
			// default NameIdentifier and identity provider claims can still be validated.
			AntiForgeryConfig.UniqueClaimTypeIdentifier = ClaimTypes.Name;

			// Anti-forgery tokens are then only usable over SSL connections.
			AntiForgeryConfig.RequireSsl = true;
        }

        protected virtual void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            // Resolved from the container, so the global filter is the per-container instance
            // registered in PostConfigureIoC.
            DssHandleErrorAttribute errorAttribute = this.AvaibleServices.GetInstance<DssHandleErrorAttribute>();
            filters.Add(errorAttribute);
        }

        /// <summary>
        /// An override replaces all of these bundles unless it calls the base method; "{version}"
        /// matches the version number in a file name and "*" matches any suffix.
        /// </summary>
        protected virtual void RegisterBundles(BundleCollection bundles)
        {
            bundles.Add(new ScriptBundle("~/bundles/jquery")
                .Include("~/Scripts/jquery-{version}.js")
                .Include("~/Scripts/jquery.unobtrusive-ajax*")
                .Include("~/Scripts/jquery.cookie.js"));

            bundles.Add(new ScriptBundle("~/bundles/bootstrap")
                .Include("~/Scripts/bootstrap.js"));

            bundles.Add(new ScriptBundle("~/bundles/jqueryval").Include(
                        "~/Scripts/jquery.validate*"));

            bundles.Add(new ScriptBundle("~/bundles/common").Include(
                "~/Scripts/AppScripts/Common.js",
                "~/Scripts/AppScripts/dssTable.js",
                "~/Scripts/AppScripts/audit.js"));

            bundles.Add(new ScriptBundle("~/bundles/bootstrap/fileupload")
                .Include("~/Scripts/jasny-bootstrap.js")
                .Include("~/Scripts/AppScripts/fileupload.js"));

            bundles.Add(new ScriptBundle("~/bundles/modernizr").Include(
                        "~/Scripts/modernizr-*"));

            bundles.Add(new ScriptBundle("~/bundles/bootstrap/datetimepicker")
                .Include("~/Scripts/moment-with-locales.js")
                .Include("~/Scripts/bootstrap-datetimepicker.js"));

            bundles.Add(new StyleBundle("~/bundles/bootstrap/datetimepicker/css")
                .Include("~/Content/bootstrap-datetimepicker.css"));

            bundles.Add(new ScriptBundle("~/bundles/multiselect")
                .Include("~/Scripts/bootstrap-multiselect.js"));

            bundles.Add(new StyleBundle("~/bundles/multiselectcss")
                .Include("~/Content/bootstrap-multiselect.css"));

            bundles.Add(new ScriptBundle("~/bundles/bstable")
                .Include("~/Scripts/bootstrap-table/bootstrap-table.min.js"));

            bundles.Add(new StyleBundle("~/bundles/bstablecss")
                .Include("~/Content/bootstrap-table/bootstrap-table.min.css"));

            bundles.Add(new ScriptBundle("~/bundles/datatables")
                .Include("~/Scripts/DataTables-1.10.12/media/js/jquery.dataTables.js")
                .Include("~/Scripts/jquery-datatables-ext/dataTables.bootstrap.js")
                .Include("~/Scripts/DataTables-1.10.12/extensions/Responsive/js/dataTables.responsive.js"));

            bundles.Add(new StyleBundle("~/bundles/datatablescss")
                .Include("~/Content/DataTables-1.10.12/media/css/jquery.dataTables.bootstrap.css")
                .Include("~/Content/DataTables-1.10.12/extensions/Responsive/css/dataTables.responsive.css"));

            bundles.Add(new StyleBundle("~/bundles/bootstrap/fileupload/css")
                .Include("~/Content/jasny-bootstrap.css")
                .Include("~/Content/fileupload.css"));
        }

        /// <summary>
        /// Empty by default; subclasses add their routes here.
        /// </summary>
        protected virtual void RegisterRoutes(RouteCollection routes)
        {
        }

        /// <summary>
        /// Выполняет конфигурирование MVC в рамках настройки приложения.
        /// </summary>
        protected sealed override void ConfigureCustom()
        {
            // Each step runs through LogAndExecuteConfigurationStep under its own name.
            // ConfigureMvc goes first, so the resolver and filters exist before customization.
            this.LogAndExecuteConfigurationStep(() => this.ConfigureMvc(), nameof(this.ConfigureMvc));
            var ccm = this.CreateCustomConfigurationManager();
            // A null custom configuration manager skips only the customization step;
            // ConfigureMvcCustom still runs.
            if (ccm != null)
            {
                this.LogAndExecuteConfigurationStep(() => this.ConfugureCustomization(ccm), nameof(this.ConfugureCustomization));
            }
            this.LogAndExecuteConfigurationStep(() => this.ConfigureMvcCustom(), nameof(this.ConfigureMvcCustom));
        }

        /// <summary>
        /// Because ConfigureCustom is sealed, this is the subclass hook for further MVC setup, and
        /// it runs last.
        /// </summary>
        protected virtual void ConfigureMvcCustom()
        {
        }

        protected abstract void ConfugureCustomization(CustomConfigurationManager customConfigurationManager);

        protected override void Log(string message, LogLevel level)
        {
            if (this.Logger != null)
            {
                base.Log(message, level);
            }
            else
            {
                // Until a Logger exists, messages go to WebLogger as verbose web events prefixed
                // with the type name, e.g. "PortalBuilder: message". The level is dropped here,
                // and with neither logger set the message is lost.
                this.WebLogger?.VerboseWebAppEvent($"{GetType().Name}: {message}");
            }
        }
    }
}
