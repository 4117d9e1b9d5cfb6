using System;
using System.Collections.Generic;
using NortaVio.DSS.Identity.Web.Protocols.Oauth.Enums;

namespace NortaVio.DSS.Identity.Web.Protocols.Oauth.Models
{
    /// <summary>
    /// Общие секреты
    /// </summary>
    public class Secret
    {
        /// <summary>
        /// Инициализирует класс
        /// </summary>
        public Secret()
        {
            // Starts empty, so callers can add values without checking for null.
            Values = new List<SecretValue>();            
        }

        /// <summary>
        /// Идентификатор общего секрета. Нужен для сопоставления с идентификатором, включённым в запрос
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// Типы секретов
        /// </summary>
        public SecretTypes Type { get; set; }
        /// <summary>
        /// Данные секрета
        /// </summary>
        public List<SecretValue> Values { get; set; }
    }
}
