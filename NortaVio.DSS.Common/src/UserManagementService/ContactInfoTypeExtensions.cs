/*
 * Extension methods that map a ContactInfoType to an IdentifierType and to a display title. Both
 * accept only EmailAddress and PhoneNumber and throw NotSupportedException for any other value,
 * with the offending value in the message.
 */
using System;
using NortaVio.DSS.Common.UserManagementService;

namespace NortaVio.DSS.Common.UserManagementService
{
    public static class ContactInfoTypeExtensions
    {
        /// <summary>
        /// Получение типа информации для идентификации инида
        /// </summary>
        public static IdentifierType GetIndIdentifierType(this ContactInfoType contactType)
        {
            // EmailAddress maps to IdentifierType.Email and PhoneNumber to
            // IdentifierType.PhoneNumber. Callers must filter the type first if other contact
            // kinds can reach here, or the call throws.
            switch (contactType)
            {
                case ContactInfoType.EmailAddress:
                    return IdentifierType.Email;
                case ContactInfoType.PhoneNumber:
                    return IdentifierType.PhoneNumber;
                default:
                    throw new NotSupportedException($"Тип контактной информации [{contactType}] не может быть использован для идентификации.");
            }
        }

        /// <summary>
        /// Получение "дружественного названия" для отображения контактной информации
        /// </summary>
        public static string GetFriendlyTitle(this ContactInfoType contactType)
        {
            // The titles are fixed Russian strings for the two supported types. Any other type
            // throws instead of falling back to a default title.
            switch (contactType)
            {
                case ContactInfoType.EmailAddress:
                    return "Адрес электронной почты";
                case ContactInfoType.PhoneNumber:
                    return "Номер телефона";
                default:
                    throw new NotSupportedException($"Тип контактной информации [{contactType}] не поддерживается.");
            }
        }
    }
}
