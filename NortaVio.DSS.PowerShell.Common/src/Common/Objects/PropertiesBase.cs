/*
 * Base output object that carries only a display name.
 */
namespace NortaVio.DSS.PowerShell.Common.Objects
{
    public class PropertiesBase
    {
        public string DisplayName { get; set; }
    }
}
