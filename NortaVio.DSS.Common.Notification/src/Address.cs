using NortaVio.DSS.Common.Notification.Enums;
using Newtonsoft.Json;

namespace NortaVio.DSS.Common.Notification {
    /// <summary>
    /// Адрес получателя оповещения
    /// </summary>
    public class Address {

        /// <summary>
        /// Лицо/организация, которые получат это сообщение 
        /// (Пользователь, оператор, администратор и т.д.)
        /// </summary>
        [JsonProperty("RecipientType")]
        public RecipientTypeEnum RecipientType { get; set; }

        /// <summary>
        /// SendTo информация
        /// </summary>
        [JsonProperty("SendTo")]
        public string SendTo { get; set; }
    }
}
