/*
 * Turns a ServiceEndpointsConfiguration into EndpointDescription objects for a WCF service. For
 * each configured endpoint, GetEndpoints looks up its binding configuration, and
 * GetEndpointBinding reads that configuration's XML template through an interceptor chosen by
 * binding type to create and configure a Binding. The binding and its configuration are then
 * wrapped into a BindingDescription and an EndpointDescription. The resulting list is built on the
 * first GetEndpoints call and kept in a field, so later calls return the same entries.
 * SetEndpointState changes the enabled flag on an endpoint entry held in the configuration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel.Channels;
using System.Xml;
using NortaVio.DSS.Common.Utils.Configuration.Endpoints;
using NortaVio.DSS.Common.Utils.Properties;

namespace NortaVio.DSS.Common.Utils.Configuration
{
    /// <summary>
    /// Предоставляет функции для создания конечной точки WCF сервиса
    /// </summary>
    public class EndpointManager
    {
        /// <summary>
        /// Конфигурация WCF сервиса
        /// </summary>
        private readonly ServiceEndpointsConfiguration config;

        // Хранение конфигурации для создания WCF сервисов
        private List<EndpointDescription> endpoints;

        /// <summary>
        /// Предоставляет доступ к конфигурации глобальных настроек сервиса
        /// </summary>
        public GlobalBindingConfiguration Settings => config.BindingSettings;

        /// <summary>
        /// Конструктор инициализирует новый объект конфигурацией WCF сервиса
        /// </summary>
        /// <param name="config">Параметры конфигурации WCF сервиса</param>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="config" /> не указан (равен <value>null</value>)</exception>
        public EndpointManager(ServiceEndpointsConfiguration config)
        {
            if (config == null)
            {
                throw new ArgumentNullException();
            }

            this.config = config;
        }

        /// <summary>
        /// Возвращает настройки конечных точек для текущего сервиса
        /// </summary>
        /// <returns>Возвращает коллекцию установленных конечных точек сервиса</returns>
        public IReadOnlyCollection<EndpointDescription> GetEndpoints()
        {
            // The list is built only once; endpoints added to config.Endpoints after the first
            // call do not appear in later results.
            if (endpoints != null)
            {
                // AsReadOnly gives callers a wrapper over the cached list, so they cannot add or
                // remove entries through it.
                return endpoints.AsReadOnly();
            }
            endpoints = new List<EndpointDescription>();

            foreach (var endpointConfig in config.Endpoints)
            {
                // The binding configuration is found by the endpoint's binding type together with
                // the endpoint's BindingConfiguration name.
                BindingConfiguration bindingConfig =
                    config.GetBindingConfigurationByTypeAndName(endpointConfig.Type, endpointConfig.BindingConfiguration);

                var binding = GetEndpointBinding(bindingConfig, endpointConfig);
                // Because binding is passed by ref, the local may refer to a different object
                // after this constructor returns.
                var bindingDesc = new BindingDescription(endpointConfig.Type, endpointConfig.Mode, bindingConfig,
                    ref binding, config, endpointConfig.Name);
                var endpointDesc = new EndpointDescription(endpointConfig, bindingDesc);
                endpoints.Add(endpointDesc);
            }

            return endpoints.AsReadOnly();
        }

        /// <summary>
        /// Устанавливает доступность конечной точки WCF сервиса
        /// </summary>
        /// <param name="name">Имя конечной точки</param>
        /// <param name="state">Флаг доступности шлюза</param>
        /// <exception cref="ArgumentException">Имя конечной точки не указано или конечная точка не найдена</exception>
        public void SetEndpointState(string name, bool state)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException(Resources.ErrMsgConfigurationEndpointAddressNotSet);
            }

            // The name match ignores case using invariant rules, and List.Find returns the first
            // match, so with duplicate names only the first entry is changed.
            var endpointConfig = config.Endpoints.Find(x => x.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));

            if (endpointConfig == null)
            {
                throw new ArgumentException(String.Format(Resources.ErrMsgConfigurationEndpointNotFound, name));
            }

            // Only the configuration entry is updated here; nothing in this method rebuilds the
            // cached endpoints list.
            endpointConfig.isEnabled = state;
        }

        /// <summary>
        /// Возвращет конфигурацию службы WCF сервиса на основе конфигурации указанной привязки <paramref name="bindingConfig"/>
        /// </summary>
        /// <param name="bindingConfig">Имя конкретной привязки</param>
        /// <param name="endpointConfig">Конфигурация конечной точки</param>
        /// <returns>Объект <see cref="Binding"/></returns>
        private Binding GetEndpointBinding(BindingConfiguration bindingConfig, EndpointConfiguration endpointConfig)
        {
            IBindingConfigurationElementInterceptor interceptor = null;

            // The binding's XML template is read from a string; both readers are disposed once the
            // interceptor has read it.
            using (var reader = new StringReader(bindingConfig.Template))
            {
                using (var xmlReader = XmlReader.Create(reader))
                {
                    // The interceptor type depends on the binding type; the default branch throws,
                    // so interceptor is never null after the switch.
                    switch (bindingConfig.Type)
                    {
                        case BindingType.WSHTTP:
                        {
                            interceptor = new WsHttpBindingElementInterceptor();
                            break;
                        }
                        case BindingType.WSFEDERATION:
                        {
                            interceptor = new WsFederationHttpBindingElementInterceptor();
                            break;
                        }
                        case BindingType.BASICHTTP:
                        {
                            interceptor = new BasicHttpBindingElementInterceptor();
                            break;
                        }
                        case BindingType.WS2007HTTP:
                        {
                            interceptor = new Ws2007HttpBindingElementInterceptor();
                            break;
                        }
                        case BindingType.WEBHTTP:
                        {
                            interceptor = new WebHttpBindingElementInterceptor();
                            break;
                        }
                        // WSHTTPISSUEDTOKEN, WSHTTPISSUEDTOKENMUTUAL and WSTRUSTISSUEDTOKEN all
                        // reuse the same interceptor as WS2007HTTP.
                        case BindingType.WSHTTPISSUEDTOKEN:
                        {
                            interceptor = new Ws2007HttpBindingElementInterceptor();
                            break;
                        }
                        case BindingType.WSHTTPISSUEDTOKENMUTUAL:
                        {
                            interceptor = new Ws2007HttpBindingElementInterceptor();
                            break;
                        }
                        case BindingType.WSTRUSTISSUEDTOKEN:
                        {
                            interceptor = new Ws2007HttpBindingElementInterceptor();
                            break;
                        }
                        default:
                        {
                            throw new InvalidDataException(String.Format(
                                Resources.ErrMsgInvalidBindingConfigurationBindingTypeNotSupported,
                                bindingConfig.Type));
                        }
                    }

                    // A new XmlReader has no current node, so Read moves it onto the template's
                    // first node before Deserialize starts reading.
                    xmlReader.Read();
                    interceptor.Deserialize(xmlReader);
                }
            }

            // The binding class comes from the interceptor and is created through its
            // parameterless constructor; if the new object is not a Binding, the as-cast yields
            // null.
            var binding = Activator.CreateInstance(interceptor.BindingType()) as Binding;
            if (binding == null)
            {
                // The error message names the full type name the interceptor returned.
                throw new InvalidDataException(String.Format(Resources
                    .ErrMsgInvalidBindingConfigurationCreateInstanceFailed,
                    interceptor.BindingType().FullName));
            }
            // This runs after Deserialize, the only step that passed the template to the
            // interceptor, so the new binding receives the values read from it.
            interceptor.ConfigureBinding(binding);

            return binding;
        }
    }
}
