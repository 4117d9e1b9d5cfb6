/*
 * Creates the SMS host and its builder for DssServiceHostFactoryBase. Before building the host,
 * CreateServiceHost throws ArgumentException for a null service type or a null or empty
 * base-address list. Without a base address, AddServiceEndpoints would have no scheme to place
 * endpoints under.
 */
using System;
using NortaVio.DSS.Common.Utils.Host.ServiceModel;
using NortaVio.DSS.SmsProxy.Service.Properties;
using LightInject;

namespace NortaVio.DSS.SmsProxy.Service.Host
{
    internal class SmsServiceHostFactory : DssServiceHostFactoryBase<SmsServiceHost, SmsServiceHostBuilder>
    {
        protected override SmsServiceHost CreateServiceHost(IServiceContainer compositionRoot, Type serviceType,
            Uri[] baseAddresses)
        {
            if (serviceType == null)
                throw new ArgumentException(Resources.ErrMsgServiceTypeIsNull, nameof(serviceType));

            if (baseAddresses == null || baseAddresses.Length == 0)
                throw new ArgumentException(Resources.ErrMsgBaseAddressListIsNullOrEmpty,nameof(baseAddresses));

            return new SmsServiceHost(serviceType, compositionRoot, baseAddresses);
        }

        protected override IServiceModelServiceHostBuilder CreateServiceHostBuilder(SmsServiceHost host)
        {
            return new SmsServiceHostBuilder(host);
        }
    }
}
