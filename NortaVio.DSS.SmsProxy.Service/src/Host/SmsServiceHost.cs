/*
 * WCF service host that builds its endpoints from the loaded SMS configuration. On opening it adds
 * endpoints, then applies behaviours and credentials. AddServiceEndpoints pairs each enabled
 * configured endpoint with the base address of the matching scheme. It throws if a scheme has no
 * base address or if no endpoint is enabled, and only then replaces the description's endpoints.
 * Metadata is rebuilt afterwards: old mex endpoints and the metadata behaviour are removed and
 * recreated for whichever of http and https the base addresses contain. Unhandled errors go
 * through SmsErrorHandler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using NortaVio.DSS.Common.Utils.Configuration.Endpoints;
using NortaVio.DSS.Common.Utils.Host.ServiceModel;
using NortaVio.DSS.SmsProxy.Service.Configuration;
using NortaVio.DSS.SmsProxy.Service.Extensions;
using NortaVio.DSS.SmsProxy.Service.Properties;
using LightInject;
using NortaVio.DSS.Common.Utils;

namespace NortaVio.DSS.SmsProxy.Service.Host
{
    internal class SmsServiceHost : DssServiceHostBase
    {
        public SmsServiceHost(Type serviceType, IServiceContainer compositionRoot, params Uri[] baseAddresses) : base(
            serviceType, compositionRoot, baseAddresses)
        {
        }

        /// <summary>
        /// A new handler is created on each read; it holds no state, so separate instances behave
        /// the same.
        /// </summary>
        public override IErrorHandler ErrorHandler => new SmsErrorHandler();

        protected override void OnOpeningCore()
        {
            AddServiceEndpoints();

            ApplyServiceBehaviours();

            // устанавливаем учетные данные для подключения
            ApplyServiceCredentials();

            // оповещения базового класса не нужны
        }

        /// <summary>
        ///     Укомплектование сервиса конечными точками на основе конфигурации
        /// </summary>
        protected override void AddServiceEndpoints()
        {
            ContractDescription contractDesc;
            // Only the first implemented contract is used, and every configured endpoint is bound
            // to it. With no contract, MoveNext returns false and contractDesc is left null.
            using (var enumerator = ImplementedContracts.Values.GetEnumerator())
            {
                enumerator.MoveNext();
                contractDesc = enumerator.Current;
            }

            // словарь базовых путей по схеме
            UriSchemeKeyedCollection baseAddresses =
                new UriSchemeKeyedCollection(Array.Empty<Uri>());
            foreach (Uri baseAddress in BaseAddresses)
            {
                baseAddresses.Add(baseAddress);
            }

            // загружаем конфигурацию
            var configurationManager =
                (SmsServiceConfigurationManager) CompositionRoot.GetInstance(typeof(SmsServiceConfigurationManager));
            var endpointManager = configurationManager.EndpointManager;

            List<ServiceEndpoint> endpoints = new List<ServiceEndpoint>();

            foreach (var endpoint in endpointManager.GetEndpoints())
            {
                // отключенную конечную точку пропускаем
                if (!endpoint.IsEnabled)
                    continue;

                // The scheme follows the binding's transport security, not the endpoint's Mode
                // value.
                var scheme = endpoint.Binding.IsSecureTransport ? Uri.UriSchemeHttps : Uri.UriSchemeHttp;
                // find base address by scheme of endpoint
                // we have base addresses declared once host instance had been opened
                // they were retrived as incuming arguments as BaseAddresses property
                if (!baseAddresses.Contains(scheme))
                    throw new InvalidOperationException(
                        String.Format(Resources.ErrMsgEndpointSchemeNotProvided, endpoint.Address, scheme)
                    );

                var buri = baseAddresses[scheme];

                EndpointAddress endpointAddress;
                // A non-empty address is appended after a slash, so address "v1" gives
                // "<base>/v1"; an empty one uses the base address itself.
                if (string.IsNullOrEmpty(endpoint.Address))
                    endpointAddress = new EndpointAddress(buri);
                else
                    endpointAddress = new EndpointAddress(buri + @"/" + endpoint.Address);

                var serviceEndpoint = new ServiceEndpoint(contractDesc, endpoint.Binding.ChannelBinding, endpointAddress);
                endpoints.Add(serviceEndpoint);
            }

            // no one of endpoints to add to service instance
            if (endpoints.Count == 0)
                throw new InvalidOperationException(Resources.ErrMsgAllEndpointsDisabled);

            // Cleared only after every endpoint has been built, so a throw above leaves the
            // existing description untouched.
            Description.Endpoints.Clear();
            foreach (var endpoint in endpoints)
            {
                AddServiceEndpoint(endpoint);
            }

            // Run after the contract endpoints are added, because it removes any mex endpoints and
            // adds its own.
            ApplyMetadataBehaviour();
        }

        protected override void ApplyMetadataBehaviour()
        {
            // Removing old mex endpoints first keeps repeated calls from adding duplicates.
            var metEndpoints = Description.Endpoints.FindAll(typeof(IMetadataExchange));
            foreach (var metEndpoint in metEndpoints.Cast<ServiceEndpoint>())
            {
                Description.Endpoints.Remove(metEndpoint);
            }

            var serviceMetadataBehavior = Description.Behaviors.Find<ServiceMetadataBehavior>();
            if (serviceMetadataBehavior != null)
            {
                //we started from removing a metadata endpoint,
                //and now we are removing service metadata behavior 
                Description.Behaviors.Remove(serviceMetadataBehavior);
            }

            // Taken from the base addresses, not from which endpoints are enabled, so an https
            // base address turns on HTTPS metadata even when the HTTPS endpoint is off.
            var secureTransport = BaseAddresses.Any(x => x.Scheme == Uri.UriSchemeHttps);
            var insecureTransport = BaseAddresses.Any(x => x.Scheme == Uri.UriSchemeHttp);

            // add behavior once again
            serviceMetadataBehavior = new ServiceMetadataBehavior
            {
                HttpGetEnabled = insecureTransport,
                HttpsGetEnabled = secureTransport,
                MetadataExporter = new Wsp12CompliantWsdlExporter {PolicyVersion = PolicyVersion.Policy15}
            };
            Description.Behaviors.Add(serviceMetadataBehavior);

            // Both mex endpoints use the relative address "mex", which resolves against the base
            // address of their binding's scheme.
            if (insecureTransport)
                AddServiceEndpoint(nameof(IMetadataExchange),
                    MetadataExchangeBindings.CreateMexHttpBinding(), @"mex");

            if (secureTransport)
                AddServiceEndpoint(nameof(IMetadataExchange),
                    MetadataExchangeBindings.CreateMexHttpsBinding(), @"mex");
        }
    }
}
