using System;
using System.ServiceModel.Channels;
using System.Xml;

namespace NortaVio.DSS.Common.Utils.Configuration
{
    /// <summary>
    /// Элемент конфигурации привязки, читаемый из шаблона XML и применяемый к привязке.
    /// </summary>
    public interface IBindingConfigurationElementInterceptor
    {
        void Deserialize(XmlReader reader);

        bool Serialize(XmlWriter writer);

        void ConfigureBinding(Binding binding);

        Type BindingType();
    }
}
