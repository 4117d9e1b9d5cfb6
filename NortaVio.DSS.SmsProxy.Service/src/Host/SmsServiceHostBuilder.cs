/*
 * Plugs the SMS configuration manager and its IoC registrations into
 * ServiceModelServiceHostBuilder. ConfigureIoC hands off to BuildSmsService. That method builds
 * and registers its own configuration manager from the same app setting, so it is a separate
 * object from the one CreateConfigurationManager returns. No logger factory is supplied.
 */
using System.Configuration;
using NortaVio.DSS.Common.Utils.Host.ServiceModel;
using NortaVio.DSS.SmsProxy.Service.Configuration;
using NortaVio.DSS.SmsProxy.Service.Extensions;
using LightInject;

namespace NortaVio.DSS.SmsProxy.Service.Host
{
    internal class SmsServiceHostBuilder : ServiceModelServiceHostBuilder<SmsServiceRegistryManager, SmsServiceConfigurationManager>
    {
        public SmsServiceHostBuilder(SmsServiceHost host) : base(host)
        {
        }

        protected override void ConfigureIoC(IServiceContainer container)
        {
            // Добавляем наши уже созданные менеджеры
            this.BuildSmsService();
        }

        protected override SmsServiceConfigurationManager CreateConfigurationManager(
            SmsServiceRegistryManager registryManager)
        {
            // Reads the same ConfigurationFilePath setting that BuildSmsService uses.
            return new SmsServiceConfigurationManager(System.Configuration.ConfigurationManager.AppSettings["ConfigurationFilePath"], true);
        }

        protected override Common.Utils.Logging.ILoggerFactory CreateLoggerFactory(
            SmsServiceConfigurationManager configurationManager)
        {
            return null;
        }
    }
}
