/*
 * Holds the OpenID Connect client settings as a data contract and exposes one instance through a
 * provider interface.
 */
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Utils.Configuration
{
    /// <summary>
    /// Настройки OpenID Connect экземпляра.
    /// </summary>
    [DataContract(Namespace = "http://dss.nortavio.ru/services/configuration/2015/01/")]
    public class OidcConfiguration
    {
        /// <summary>
        /// Order fixes each member's position in the serialized form, so changing or reusing an
        /// Order value changes the stored layout.
        /// </summary>
        [DataMember(Order = 0)] public string ClientId { get; set; }
        [DataMember(Order = 1)] public string ClientSecret { get; set; }
        [DataMember(Order = 2)] public string Realm { get; set; }
        [DataMember(Order = 3)] public string Issuer { get; set; }
    }

    /// <summary>
    /// Менеджер конфигурации, содержащий настройки OpenID Connect.
    /// </summary>
    public interface IOidcConfigurationProvider
    {
        OidcConfiguration OidcConfiguration { get; }
    }
}
