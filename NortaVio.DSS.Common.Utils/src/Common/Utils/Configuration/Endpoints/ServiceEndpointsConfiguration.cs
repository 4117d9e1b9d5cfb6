/*
 * Defines the serialized WCF endpoint configuration: binding kinds, endpoint modes, an abstract
 * data contract holding binding templates, endpoints and global binding settings, and a
 * description that applies global timeouts to a created binding. Subclasses supply the default
 * templates and endpoints. SetDefaultValues then adds default global settings, and templates are
 * looked up from the list by type and name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel.Channels;

namespace NortaVio.DSS.Common.Utils.Configuration.Endpoints
{
    /// <summary>
    /// Тип привязки конечной точки.
    /// </summary>
    public enum BindingType
    {
        /// <summary>
        /// Members take the implicit values 0 through 7 in declaration order.
        /// </summary>
        WSHTTP,
        WSFEDERATION,
        BASICHTTP,
        WS2007HTTP,
        WEBHTTP,
        WSHTTPISSUEDTOKEN,
        WSHTTPISSUEDTOKENMUTUAL,
        WSTRUSTISSUEDTOKEN,
        /// <summary>
        /// BasicHttp is an alias with the same value as BASICHTTP, so the two names compare equal.
        /// </summary>
        BasicHttp = BASICHTTP,
    }

    /// <summary>
    /// Режим конечной точки.
    /// </summary>
    public enum EndpointMode
    {
        Http,
        Https,
        Message,
    }

    /// <summary>
    /// Конфигурация конечных точек WCF сервиса: шаблоны привязок, конечные точки и глобальные настройки.
    /// </summary>
    [DataContract(Namespace = "http://dss.nortavio.ru/services/configuration/2015/01/")]
    public abstract class ServiceEndpointsConfiguration : IConfigurationObject
    {
        /// <summary>
        /// The Order values fix the element order in the serialized XML.
        /// </summary>
        [DataMember(Order = 0)]
        public List<BindingConfiguration> BindingTemplates { get; set; }

        [DataMember(Order = 1)]
        public List<EndpointConfiguration> Endpoints { get; set; }

        [DataMember(Order = 2)]
        public GlobalBindingConfiguration BindingSettings { get; set; }

        /// <summary>
        /// Возвращает шаблон привязки по типу и имени.
        /// </summary>
        public BindingConfiguration GetBindingConfigurationByTypeAndName(BindingType type, string name)
        {
            // Matching uses an equal type and an exact, case-sensitive name. If there are
            // duplicates, the first template in the list wins. A null BindingTemplates list throws
            // NullReferenceException before the not-found check is reached.
            var result = BindingTemplates.Find(x => x.Type == type && x.Name == name);
            if (result == null)
            {
                throw new InvalidDataException($"Шаблон привязки {name} типа {type} не найден.");
            }
            return result;
        }

        protected abstract void SetUpDefaultBindingTemplateConfiguration();

        protected abstract void SetUpDefaultEndpointConfiguration();

        /// <summary>
        /// The subclass hooks run first. BindingSettings is then always replaced by a fresh default
        /// instance, discarding any previous global settings.
        /// </summary>
        public void SetDefaultValues()
        {
            SetUpDefaultBindingTemplateConfiguration();
            SetUpDefaultEndpointConfiguration();
            BindingSettings = new GlobalBindingConfiguration();
            BindingSettings.SetDefaultValues();
        }

        public void Validate(bool validateExisting)
        {
            // Only the global settings are validated, and only when they are present; templates
            // and endpoints are not checked here.
            BindingSettings?.Validate(validateExisting);
        }
    }

    /// <summary>
    /// Описание привязки конечной точки: созданная привязка WCF с глобальными настройками.
    /// </summary>
    public class BindingDescription
    {
        public BindingDescription(BindingType type, EndpointMode mode, BindingConfiguration bindingConfig,
            ref Binding binding, ServiceEndpointsConfiguration config, string name)
        {
            // The passed binding object itself is modified. Its timeouts are overwritten from the
            // global settings when those exist; otherwise the binding keeps its own values.
            if (config.BindingSettings != null)
            {
                binding.ReceiveTimeout = config.BindingSettings.RecieveTimeOut;
                binding.SendTimeout = config.BindingSettings.SendTimeOut;
            }

            Type = type;
            Mode = mode;
            ChannelBinding = binding;
        }

        public BindingType Type { get; }

        public EndpointMode Mode { get; }

        public Binding ChannelBinding { get; }

        /// <summary>
        /// Привязка работает поверх HTTPS.
        /// </summary>
        public bool IsSecureTransport => ChannelBinding.Scheme == Uri.UriSchemeHttps;
    }
}
