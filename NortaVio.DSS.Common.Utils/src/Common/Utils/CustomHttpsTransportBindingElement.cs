/*
 * HTTPS transport binding element that builds its channel listener under a sub-path. It
 * temporarily sets the hosting VirtualPathExtension's VirtualPath to the original path plus "/"
 * and the endpoint address, builds the base listener, then restores the original path. For
 * example, "/svc.svc" and "secure" give "/svc.svc/secure".
 */
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;

namespace NortaVio.DSS.Common.Utils
{
    public class CustomHttpsTransportBindingElement : HttpsTransportBindingElement
    {
        private readonly string endpointAddress;
        
        /// <summary>
        /// GetSetMethod(true) is used on this property so that a non-public setter is also
        /// returned.
        /// </summary>
        private static readonly PropertyInfo VirtualPathPropertyInfo =
            typeof(VirtualPathExtension).GetProperty("VirtualPath");

        public CustomHttpsTransportBindingElement(HttpsTransportBindingElement elementToBeCloned,
            string endpointAddress)
            : base(elementToBeCloned)
        {
            this.endpointAddress = endpointAddress;
        }

        public override BindingElement Clone()
        {
            // Passes the address on, so copies of this element keep both the address and the
            // overridden listener build.
            return new CustomHttpsTransportBindingElement(this, endpointAddress);
        }

        public override IChannelListener<TChannel>
            BuildChannelListener<TChannel>(BindingContext context)
        {
            // Requires a VirtualPathExtension in the binding parameters; without one, extension is
            // null and the next line throws.
            var extension = context.BindingParameters.Find<VirtualPathExtension>();
            var originalVirtualPath = extension.VirtualPath;

            VirtualPathPropertyInfo.GetSetMethod(true)
                .Invoke(
                    extension
                    , new object[] {originalVirtualPath + "/" + endpointAddress});

            var listener = base.BuildChannelListener<TChannel>(context);

            VirtualPathPropertyInfo.GetSetMethod(true)
                .Invoke(
                    extension
                    , new object[] {originalVirtualPath});

            return listener;
        }
    }
}
