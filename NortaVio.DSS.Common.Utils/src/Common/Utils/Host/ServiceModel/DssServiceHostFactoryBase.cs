using System;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Runtime.CompilerServices;
using LightInject;

// ServiceModelServiceHostBuilder<,> is internal; the SMS proxy's host builder derives from it.
[assembly: InternalsVisibleTo("NortaVio.DSS.SmsProxy.Service")]

namespace NortaVio.DSS.Common.Utils.Host.ServiceModel
{
    /// <summary>
    /// Фабрика хостов для активации сервиса (.svc): создает хост с новым контейнером сервисов
    /// и запускает для него конструктор сервера.
    /// </summary>
    public abstract class DssServiceHostFactoryBase<THost, TBuilder> : ServiceHostFactory
        where THost : DssServiceHostBase
        where TBuilder : IServiceModelServiceHostBuilder
    {
        protected override ServiceHost CreateServiceHost(Type serviceType, Uri[] baseAddresses)
        {
            // Scoped services are resolved from the scope of a call (see DssServiceHostBase), so
            // resolving outside a call (e.g. while the host opens) does not ask for the current scope.
            var compositionRoot = new ServiceContainer(new ContainerOptions { EnableCurrentScope = false });
            THost host = CreateServiceHost(compositionRoot, serviceType, baseAddresses);
            CreateServiceHostBuilder(host).Start();
            return host;
        }

        protected abstract THost CreateServiceHost(IServiceContainer compositionRoot, Type serviceType, Uri[] baseAddresses);

        protected abstract IServiceModelServiceHostBuilder CreateServiceHostBuilder(THost host);
    }

    /// <summary>
    /// Конструктор сервера для хоста WCF.
    /// </summary>
    public interface IServiceModelServiceHostBuilder : IServiceHostBuilder
    {
        DssServiceHostBase Host { get; }

        void Start();
    }

    /// <summary>
    /// Хранит область контейнера в контексте экземпляра WCF.
    /// </summary>
    public class DssScopeManagerInstanceContextExtension : IExtension<InstanceContext>
    {
        public DssScopeManagerInstanceContextExtension(Scope scope)
        {
            Scope = scope;
        }

        public Scope Scope { get; set; }

        public void Attach(InstanceContext owner)
        {
        }

        public void Detach(InstanceContext owner)
        {
        }
    }

    /// <summary>
    /// Поставщик менеджеров областей, хранящих область в контексте экземпляра WCF.
    /// </summary>
    public class PerInstanceContextScopeManagerProvider : ScopeManagerProvider
    {
        protected override IScopeManager CreateScopeManager(IServiceFactory serviceFactory)
        {
            return new PerInstanceContextScopeManager(serviceFactory);
        }
    }
}
