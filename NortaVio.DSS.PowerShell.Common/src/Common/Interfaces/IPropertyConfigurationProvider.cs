using NortaVio.DSS.PowerShell.Common.Objects;

namespace NortaVio.DSS.PowerShell.Common.Interfaces
{
    /// <summary>
    /// Менеджер конфигурации, хранящий параметры экземпляра типа <typeparamref name="TProperties"/>.
    /// </summary>
    public interface IPropertyConfigurationProvider<TProperties>
        where TProperties : PropertiesBase, new()
    {
        TProperties Properties { get; set; }
    }
}
