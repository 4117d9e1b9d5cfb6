/*
 * Holds an instance's WS-Federation settings as a data contract and lets a configuration manager
 * expose them through an interface.
 */
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Utils.Configuration
{
    /// <summary>
    /// Настройки WS-Federation экземпляра.
    /// </summary>
    [DataContract(Namespace = "http://dss.nortavio.ru/services/configuration/2015/01/")]
    public class FederationConfiguration
    {
        /// <summary>
        /// Order fixes the serialized element sequence, from Issuer through RequireHttps.
        /// </summary>
        [DataMember(Order = 0)] public string Issuer { get; set; }
        [DataMember(Order = 1)] public string Realm { get; set; }
        [DataMember(Order = 2)] public string HomeRealm { get; set; }
        [DataMember(Order = 3)] public bool RequireHttps { get; set; }
    }

    /// <summary>
    /// Менеджер конфигурации, содержащий настройки WS-Federation.
    /// </summary>
    public interface IWsFederationConfigurationProvider
    {
        FederationConfiguration FederationConfiguration { get; }
    }
}
