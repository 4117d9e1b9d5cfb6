/*
 * Base WCF ServiceHost that resolves service instances from a LightInject container. On opening,
 * it first runs OnOpeningCore, which adds the endpoints a derived class supplies, then the service
 * behavior, then credentials, and only after that continues with the base opening. The nested
 * behavior makes itself the instance provider on every endpoint except metadata exchange. It also
 * adds the host's error handler, when one is set, to every channel dispatcher. Each instance
 * request begins a container scope, and releasing an instance disposes the scope held by the
 * DssScopeManagerInstanceContextExtension on the instance context, if there is one.
 */
using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using LightInject;

namespace NortaVio.DSS.Common.Utils.Host.ServiceModel
{
    /// <summary>
    /// Базовый хост WCF сервиса DSS: экземпляры сервиса создаются из контейнера <see cref="CompositionRoot"/>,
    /// конечные точки и поведения назначаются перед открытием.
    /// </summary>
    public abstract class DssServiceHostBase : ServiceHost
    {
        protected DssServiceHostBase(Type serviceType, IServiceContainer compositionRoot, params Uri[] baseAddresses)
            : base(serviceType, baseAddresses)
        {
            CompositionRoot = compositionRoot;
        }

        /// <summary>
        /// Контейнер сервисов хоста.
        /// </summary>
        public IServiceContainer CompositionRoot { get; }

        /// <summary>
        /// Обработчик ошибок, добавляемый диспетчерам каналов (null - без обработчика).
        /// </summary>
        public virtual IErrorHandler ErrorHandler => null;

        protected override void OnOpening()
        {
            // Endpoints, behaviors and credentials are set up before the base opening logic runs,
            // so the description is complete by then.
            OnOpeningCore();
            base.OnOpening();
        }

        protected virtual void OnOpeningCore()
        {
            AddServiceEndpoints();
            ApplyServiceBehaviours();
            ApplyServiceCredentials();
        }

        protected abstract void AddServiceEndpoints();

        protected virtual void ApplyMetadataBehaviour()
        {
        }

        /// <summary>
        /// Назначает создание экземпляров сервиса из контейнера и обработчик ошибок.
        /// </summary>
        protected virtual void ApplyServiceBehaviours()
        {
            // The Find check stops a repeated call from adding a second behavior. An override that
            // skips this base call loses container-created instances and the error handler.
            if (Description.Behaviors.Find<CompositionRootServiceBehavior>() == null)
                Description.Behaviors.Add(new CompositionRootServiceBehavior(this));
        }

        protected virtual void ApplyServiceCredentials()
        {
        }

        private class CompositionRootServiceBehavior : IServiceBehavior, IInstanceProvider
        {
            private readonly DssServiceHostBase host;

            public CompositionRootServiceBehavior(DssServiceHostBase host)
            {
                this.host = host;
            }

            public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
            {
                foreach (ChannelDispatcherBase dispatcherBase in serviceHostBase.ChannelDispatchers)
                {
                    var dispatcher = (ChannelDispatcher)dispatcherBase;
                    // ErrorHandler is read for each dispatcher. The base returns null, so no
                    // handler is added unless a derived host overrides the property.
                    if (host.ErrorHandler != null)
                        dispatcher.ErrorHandlers.Add(host.ErrorHandler);
                    foreach (EndpointDispatcher endpoint in dispatcher.Endpoints)
                    {
                        // Metadata exchange endpoints keep their default instance provider,
                        // because their contract is not the service type resolved from the
                        // container.
                        if (endpoint.ContractName != nameof(IMetadataExchange))
                            endpoint.DispatchRuntime.InstanceProvider = this;
                    }
                }
            }

            public object GetInstance(InstanceContext instanceContext, Message message)
            {
                // A new scope is begun on every request, and Description.ServiceType is resolved
                // inside it; the message argument is not used.
                return host.CompositionRoot.BeginScope().GetInstance(host.Description.ServiceType);
            }

            /// <summary>
            /// This overload forwards with a null message, which the resolving overload ignores.
            /// </summary>
            public object GetInstance(InstanceContext instanceContext) => GetInstance(instanceContext, null);

            public void ReleaseInstance(InstanceContext instanceContext, object instance)
            {
                // Disposal goes through the scope stored in the instance context extension. When
                // the extension or its Scope is null, nothing is disposed.
                instanceContext.Extensions.Find<DssScopeManagerInstanceContextExtension>()?.Scope?.Dispose();
            }

            public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase,
                Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
            {
            }

            public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
            {
            }
        }
    }
}
