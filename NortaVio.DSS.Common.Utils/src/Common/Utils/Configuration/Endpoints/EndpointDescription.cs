/*
 * Presents an EndpointConfiguration and a BindingDescription as one endpoint view. Every property
 * except Binding reads straight from the wrapped configuration, so later changes to that object
 * show through here, and setting IsEnabled writes back into it. Both references are fixed at
 * construction and must not be null.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using NortaVio.DSS.Common.Utils.Properties;

namespace NortaVio.DSS.Common.Utils.Configuration.Endpoints
{
    /// <summary>
    /// Класс, представляющий атрибуты адреса, задаваемые при описании службы в синтаксисе EndpointElement.
    /// </summary>
    public class EndpointDescription
    {
        /// <summary>
        /// This is the only settable property, and its setter changes the isEnabled flag on the
        /// EndpointConfiguration object passed to the constructor.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return endpointConfig.isEnabled;
            }
            set
            {
                endpointConfig.isEnabled = value;
            }
        }
        public bool IsRouted
        {
            get
            {
                return endpointConfig.isRouted;
            }
        }
        public string Address
        {
            get
            {
                return endpointConfig.Address;
            }
        }
        public EndpointMode Mode
        {
            get
            {
                return endpointConfig.Mode;
            }
        }
        /// <summary>
        /// Returns the BindingDescription given to the constructor, not one looked up from
        /// endpointConfig.BindingConfiguration.
        /// </summary>
        public BindingDescription Binding
        {
            get
            {
                return bindingDescription;
            }
        }
        public string Name
        {
            get
            {
                return endpointConfig.Name;
            }
        }
        private EndpointConfiguration endpointConfig;
        private BindingDescription bindingDescription;

        /// <summary>
        /// Класс, представляющий атрибуты адреса, задаваемые при описании службы в синтаксисе EndpointElement.
        /// </summary>
        /// <param name="endpointConfig">Конфигурация конечной точки сервиса</param>
        /// <param name="bindingDescription">Описание привязки конечной точки</param>
        public EndpointDescription(EndpointConfiguration endpointConfig, BindingDescription bindingDescription)
        {
            // One check covers both arguments, so the exception carries no parameter name showing
            // which was null.
            if (endpointConfig == null || bindingDescription == null)
            {
                throw new ArgumentNullException();
            }
            this.endpointConfig = endpointConfig;
            this.bindingDescription = bindingDescription;
        }
    }
}
