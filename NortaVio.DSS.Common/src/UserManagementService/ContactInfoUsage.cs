/*
 * Describes what a contact is used for. Instances are built only through FromType, which looks up
 * a display title and description by the usage type string.
 */
using System.Collections.Generic;

namespace NortaVio.DSS.Common.UserManagementService
{
    public class ContactInfoUsage
    {
        private const string OtpType = "OTP";

        private const string SimAuthType = "Sim";

        /// <summary>
        /// Keys here match OtpType and SimAuthType; a type missing from both maps still works
        /// through the fallbacks in FromType.
        /// </summary>
        private static readonly Dictionary<string, string> TitlesByType = new Dictionary<string, string>
        {
            {"OTP", "Одноразовые пароли"},
            {"Sim", "Сим-карта"}
        };

        private static readonly Dictionary<string, string> DescriptionsByType = new Dictionary<string, string>
        {
            {"OTP", "Адресат получения одноразовых паролей для подтверждения операций"},
            {"Sim", "Номер телефона сим-карты, на которой проходит аутентификация с помощью апплета"}
        };

        private ContactInfoUsage()
        {
        }

        public string Type { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// An unknown type keeps its own string as Title and gets an empty Description, so "Email"
        /// gives Title "Email". A null type makes ContainsKey throw ArgumentNullException.
        /// </summary>
        public static ContactInfoUsage FromType(string usageType)
        {
            return new ContactInfoUsage
            {
                Type = usageType,
                Title = TitlesByType.ContainsKey(usageType) ? TitlesByType[usageType] : usageType,
                Description = DescriptionsByType.ContainsKey(usageType) ? DescriptionsByType[usageType] : string.Empty
            };
        }

        /// <summary>
        /// Each access builds a new instance, so two reads never return the same object.
        /// </summary>
        public static ContactInfoUsage Otp => FromType(OtpType);
        
        public static ContactInfoUsage SimAuth => FromType(SimAuthType);
    }
}
