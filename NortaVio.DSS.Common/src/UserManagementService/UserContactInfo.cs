using System.Collections.Generic;

namespace NortaVio.DSS.Common.UserManagementService
{
    /// <summary>
    /// Контактная информация пользователя
    /// </summary>
    public class UserContactInfo
    {
        public UserContactInfo()
        {
        }

        /// <summary>
        /// Копия контактной информации (список назначений - тот же объект).
        /// </summary>
        public UserContactInfo(UserContactInfo contactInfo)
        {
            Type = contactInfo.Type;
            Contact = contactInfo.Contact;
            Confirmed = contactInfo.Confirmed;
            Primary = contactInfo.Primary;
            Notification = contactInfo.Notification;
            Usages = contactInfo.Usages;
        }

        /// <summary>
        /// Тип контактной информации
        /// </summary>
        public ContactInfoType Type { get; set; }

        /// <summary>
        /// Номер телефона/email-адрес
        /// </summary>
        public string Contact { get; set; }

        /// <summary>
        /// Флаг того, что контактная информация подтверждена
        /// </summary>
        public bool Confirmed { get; set; }

        /// <summary>
        /// Флаг того, что контактная информация является основным для данного типа
        /// </summary>
        public bool Primary { get; set; }

        /// <summary>
        /// true - если контактная информация на которую приходят оповещения для администраторов. Для пользователей всегда false.
        /// </summary>
        public bool Notification { get; set; }

        /// <summary>
        /// Purposes this contact serves, such as OTP delivery or SIM applet authentication.
        /// </summary>
        public List<ContactInfoUsage> Usages { get; set; }
    }
}
