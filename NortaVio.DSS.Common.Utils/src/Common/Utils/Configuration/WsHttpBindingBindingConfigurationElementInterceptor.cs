/*
 * Wraps five WCF binding configuration elements (WS2007Http, WSHttp, WSFederationHttp, BasicHttp,
 * WebHttp) so that each can be read from and written to raw XML and applied to a binding through
 * one shared interface. Each class inherits the standard configuration element and forwards its
 * calls to the protected DeserializeElement, SerializeElement and ApplyConfiguration members,
 * which outside code cannot otherwise call. The usual order is to create an element, call
 * Deserialize on a reader positioned at the binding's XML, then call ConfigureBinding on a binding
 * of the type that BindingType returns.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.Xml;

namespace NortaVio.DSS.Common.Utils.Configuration
{
    /// <summary>
    /// WS2007HttpBinding binding configuration element interceptor.
    /// </summary>
    class Ws2007HttpBindingElementInterceptor : WS2007HttpBindingElement, IBindingConfigurationElementInterceptor
    {
        /// <summary>
        /// The parameterless constructor leaves the configuration name unset, while the named
        /// overload passes the name on to the base element.
        /// </summary>
        public Ws2007HttpBindingElementInterceptor()
        {
        }

        public Ws2007HttpBindingElementInterceptor(string name) : base(name)
        {
        }

        /// <summary>
        /// Passes false as serializeCollectionKey, so the element is read as a single element, not
        /// as a collection key.
        /// </summary>
        public void Deserialize(XmlReader reader)
        {
            base.DeserializeElement(reader, false);
        }

        public bool Serialize(XmlWriter writer)
        {
            // Returns whether the base element actually wrote any data, so a caller can tell an
            // empty element from one with settings.
            return base.SerializeElement(writer, false);
        }

        public void ConfigureBinding(Binding binding)
        {
            // Copies the settings read by Deserialize onto the given binding, so Deserialize must
            // run first or the defaults are applied.
            ApplyConfiguration(binding);
        }

        public Type BindingType()
        {
            // Tells callers which binding type to construct before passing it to ConfigureBinding.
            return typeof(WS2007HttpBinding);
        }
    }

    /// <summary>
    /// WSHttpBinding binding configuration element interceptor.
    /// </summary>
    class WsHttpBindingElementInterceptor : WSHttpBindingElement, IBindingConfigurationElementInterceptor
    {
        public WsHttpBindingElementInterceptor()
        {
        }

        public WsHttpBindingElementInterceptor(string name) : base(name)
        {
        }

        /// <summary>
        /// Same forwarding as in the WS2007 element, with false for serializeCollectionKey.
        /// </summary>
        public void Deserialize(XmlReader reader)
        {
            base.DeserializeElement(reader, false);
        }

        public bool Serialize(XmlWriter writer)
        {
            return base.SerializeElement(writer, false);
        }

        public void ConfigureBinding(Binding binding)
        {
            ApplyConfiguration(binding);
        }

        public Type BindingType()
        {
            return typeof(WSHttpBinding);
        }
    }

    /// <summary>
    /// WSFederationHttpBinding binding configuration element interceptor.
    /// </summary>
    class WsFederationHttpBindingElementInterceptor : WSFederationHttpBindingElement, IBindingConfigurationElementInterceptor
    {
        public WsFederationHttpBindingElementInterceptor()
        {
        }

        public WsFederationHttpBindingElementInterceptor(string name) : base(name)
        {
        }

        /// <summary>
        /// Same forwarding as the other elements; only the base element type and BindingType
        /// differ.
        /// </summary>
        public void Deserialize(XmlReader reader)
        {
            base.DeserializeElement(reader, false);
        }

        public bool Serialize(XmlWriter writer)
        {
            return base.SerializeElement(writer, false);
        }

        public void ConfigureBinding(Binding binding)
        {
            ApplyConfiguration(binding);
        }

        public Type BindingType()
        {
            return typeof(WSFederationHttpBinding);
        }
    }

    /// <summary>
    /// BasicHttpBinding binding configuration element interceptor.
    /// </summary>
    class BasicHttpBindingElementInterceptor : BasicHttpBindingElement, IBindingConfigurationElementInterceptor
    {
        public BasicHttpBindingElementInterceptor()
        {
        }

        public BasicHttpBindingElementInterceptor(string name) : base(name)
        {
        }

        /// <summary>
        /// Same forwarding pattern, here for the basic HTTP binding element.
        /// </summary>
        public void Deserialize(XmlReader reader)
        {
            base.DeserializeElement(reader, false);
        }

        public bool Serialize(XmlWriter writer)
        {
            return base.SerializeElement(writer, false);
        }

        public void ConfigureBinding(Binding binding)
        {
            ApplyConfiguration(binding);
        }

        public Type BindingType()
        {
            return typeof(BasicHttpBinding);
        }
    }

    /// <summary>
    /// WebHttpBinding binding configuration element interceptor.
    /// </summary>
    class WebHttpBindingElementInterceptor : WebHttpBindingElement, IBindingConfigurationElementInterceptor
    {
        public WebHttpBindingElementInterceptor()
        {
        }

        public WebHttpBindingElementInterceptor(string name) : base(name)
        {
        }

        /// <summary>
        /// Same forwarding pattern, here for the web HTTP binding element.
        /// </summary>
        public void Deserialize(XmlReader reader)
        {
            base.DeserializeElement(reader, false);
        }

        public bool Serialize(XmlWriter writer)
        {
            return base.SerializeElement(writer, false);
        }

        public void ConfigureBinding(Binding binding)
        {
            ApplyConfiguration(binding);
        }

        public Type BindingType()
        {
            return typeof(WebHttpBinding);
        }
    }
}
