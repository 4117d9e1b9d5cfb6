/*
 * Registers the SMS service's dependencies in the builder's LightInject container. BuildSmsService
 * loads the file named by the ConfigurationFilePath app setting and throws if loading fails, which
 * stops start-up. It then registers that configuration manager instance, the notification manager
 * factory and SmsService. The notification manager is created on first resolution from the
 * registered configuration manager, so that registration has to come first.
 */
using System;
using System.Configuration;
using System.ServiceModel;
using NortaVio.DSS.Common.Notification.Interfaces;
using NortaVio.DSS.Common.Notification.Managers;
using NortaVio.DSS.SmsProxy.Service.Configuration;
using NortaVio.DSS.SmsProxy.Service.Diagnostics;
using NortaVio.DSS.SmsProxy.Service.Host;
using LightInject;

namespace NortaVio.DSS.SmsProxy.Service.Extensions
{
    public static class SmsServiceHostBuilderExtensions
    {
        internal static SmsServiceHostBuilder BuildSmsService(this SmsServiceHostBuilder builder)
        {
            string configurationFilePath = ConfigurationManager.AppSettings["ConfigurationFilePath"];
            IServiceContainer serviceRegistry = builder.AvaibleServices;

            // конфигурация
            var configurationManager = new SmsServiceConfigurationManager(configurationFilePath, true);
            // A false result aborts building with InvalidOperationException instead of running
            // without configuration.
            bool loadPsSuccess = configurationManager.LoadConfiguration();
            if (!loadPsSuccess)
                throw new InvalidOperationException("Не удалось загрузить конфигурацию сервиса.");
            serviceRegistry.RegisterInstance(configurationManager);

            // менеджер оповещений
            builder.UseNotification();

            // Scoped, so each scope gets its own SmsService while the configuration and
            // notification manager are shared.
            serviceRegistry.RegisterScoped<SmsService>();
            return builder;
        }

        /// <summary>
        /// Регистрация служб оповещений
        /// </summary>
        private static SmsServiceHostBuilder UseNotification(this SmsServiceHostBuilder builder)
        {
            builder.AvaibleServices.Register<INotificationInternalManager>(
                factory =>
                {
                    // Resolved inside the factory, so the notifier store reads the same instance
                    // registered in BuildSmsService.
                    var configManager = factory.GetInstance<SmsServiceConfigurationManager>();
                    NotificationInternalManagerFactory notificationFactory =
                        new NotificationInternalManagerFactory(
                            notifierStore: new SmsServiceNotifierStore(configManager),
                            instanceUniqueId: "NortaVio SMS Proxy",
                            eventLog: new SmsServiceEventLog("NortaVio SMS Proxy"),
                            traceLog: new SmsServiceTraceLog());
                    return notificationFactory.GetManager();
                },
                new PerContainerLifetime());

            return builder;
        }
    }
}
