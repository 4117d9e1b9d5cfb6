using System;
using NortaVio.DSS.Identity.Web.Protocols.Oauth.Enums;

namespace NortaVio.DSS.Identity.Web.Protocols.Oauth.Models
{
    /// <summary>
    /// One secret value together with its type. A secret can hold several values, for example
    /// during key rotation.
    /// </summary>
    public class SecretValue
    {
        /// <summary>
        /// Тип значения секрета
        /// </summary>
        public SecretTypes Type { get; set; }

        /// <summary>
        /// Значение секрета
        /// </summary>
        public string Value { get; set; }
    }
}
