/*
 * Extends the property configuration provider contract, for PropertiesBase types with a
 * parameterless constructor, with a settable ShowSqlPassword flag.
 */
using NortaVio.DSS.PowerShell.Common.Objects;

namespace NortaVio.DSS.PowerShell.Common.Interfaces
{
    public interface IPropertyConfigurationProviderWithSqlConnectionStrings<TProperties>
        : IPropertyConfigurationProvider<TProperties>
        where TProperties : PropertiesBase, new()
    {
        bool ShowSqlPassword { get; set; }
    }
}
