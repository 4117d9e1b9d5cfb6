using System;
using System.ServiceModel.Description;

namespace NortaVio.DSS.Common.Utils
{
    /// <summary>
    /// Класс для обеспечения поддержки BasicProfile 2.0
    /// </summary>
    public class BindingNamespaceBehavior : Attribute, IServiceBehavior
    {
        /// <summary>
        /// When this is null or empty, binding namespaces are left unchanged.
        /// </summary>
        public string Namespace { get; set; }

        #region IServiceBehavior Members
        /// <summary>
        /// Replicates changes to channel binding parameters across a collection of binding elements.
        /// </summary>
        /// <param name="serviceDescription">Описание сервиса</param>
        /// <param name="serviceHostBase">Хост для сервиса</param>
        /// <param name="endpoints">Точки привязки</param>
        /// <param name="bindingParameters">Параметры привязки</param>
        public void AddBindingParameters(ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase, System.Collections.ObjectModel.Collection<ServiceEndpoint> endpoints, System.ServiceModel.Channels.BindingParameterCollection bindingParameters)
        {
        }

        /// <summary>
        /// Implements a modification or extension of the service across an endpoint.
        /// </summary>
        /// <param name="serviceDescription">Описание сервиса</param>
        /// <param name="serviceHostBase">Хост для сервиса</param>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase)
        {
        }

        /// <summary>
        /// Provides the ability to inspect the service host and the service description to confirm that the service can run successfully.
        /// </summary>
        /// <param name="serviceDescription">Описание сервиса</param>
        /// <param name="serviceHostBase">Хост для сервиса</param>
        public void Validate(ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase)
        {
            // This runs from Validate, which WCF calls while the host opens, after endpoints are
            // added. Every endpoint's binding receives the same namespace. The loop reads the
            // host's own description rather than the serviceDescription argument.
            foreach (var ep in serviceHostBase.Description.Endpoints)
            {
                if (!string.IsNullOrEmpty(Namespace))
                {
                    ep.Binding.Namespace = Namespace;
                }
            }
        }
        #endregion IServiceBehavior Members
    }
}
