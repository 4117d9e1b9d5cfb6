/*
 * Defines audit flag categories and the event groups shown in the interface, plus two attributes
 * that tag enum fields and extension methods that read those attributes back by reflection. A
 * lookup turns the enum value into its name with ToString, finds the public static field with that
 * name, and returns the first attribute of the requested type on that field. GetDescription falls
 * back to the member name when there is no DescriptionAttribute, while GetUiEventDescription
 * returns null in that case.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace NortaVio.DSS.Common.Notification.Enums
{
    /// <summary>
    /// Категории аудита: одно значение важности (Info, Error, Verbose) объединяется с областями.
    /// </summary>
    [Flags]
    public enum AuditCategoryEnum
    {
        /// <summary>
        /// Zero means no flag is set, so a test such as (value &amp; Default) != 0 is always false.
        /// </summary>
        Default = 0,
        Info = 1,
        Error = 2,
        Verbose = 4,
        /// <summary>
        /// From here on each value is a separate power of two, so an area can be OR-ed with a
        /// severity. For example, Error | Documents is 2 + 128 = 130, and (130 &amp; Documents) !=
        /// 0 checks for the area.
        /// </summary>
        AccountSettings = 8,
        AuthSettings = 16,
        Confirmation = 32,
        Certificates = 64,
        Documents = 128,
        Authentication = 256,
        Operations = 512,
        PrivateKeyAccess = 1024,
        MyDss = 2048,
        Technical = 4096,
    }

    /// <summary>
    /// Группы событий, под которыми события показываются в интерфейсе.
    /// </summary>
    public enum EventCategories
    {
        /// <summary>
        /// These members have no explicit values, so each number is the member's position counting
        /// from 0. Inserting or reordering a member changes the number of every member after it.
        /// </summary>
        [Description("По умолчанию")] Default,
        [Description("Служебные")] Verbose,
        [Description("Регистрация пользователя")] UserRegistration,
        [Description("Учетная запись пользователя")] UserAccount,
        [Description("Настройки аутентификации")] AuthSettings,
        [Description("Подтверждение операций")] Confirmation,
        [Description("Сертификаты")] Certificates,
        [Description("Сертификаты (v2)")] CertificatesV2,
        [Description("Аутентификация")] Authentication,
        [Description("Документы")] Documents,
        [Description("Документы (v2)")] DocumentsV2,
        [Description("Клиентское решение")] ClientSolution,
        [Description("Сообщения пользователю")] UserMassage,
        [Description("SMS")] SMS,
        [Description("Email")] Email,
        [Description("WNS")] WNS,
        [Description("APNS")] APNS,
        [Description("FCM")] FCM,
        [Description("HMS")] HMS,
        [Description("OpenSCAPI")] OpenSCAPI,
    }

    /// <summary>
    /// Категория аудита события.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class AuditCategoryAttribute : Attribute
    {
        public AuditCategoryAttribute(AuditCategoryEnum category)
        {
            Category = category;
        }

        public AuditCategoryEnum Category { get; private set; }
    }

    /// <summary>
    /// Текст события для интерфейса и группа, в которой оно показывается.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class UiEventInfoAttribute : Attribute
    {
        public UiEventInfoAttribute(string description, EventCategories category)
        {
            Description = description;
            Category = category;
        }

        public string Description { get; private set; }

        public EventCategories Category { get; private set; }
    }

    public static class EventTypeEnumExtensions
    {
        /// <summary>
        /// Описание события для интерфейса; null, если у события его нет.
        /// </summary>
        public static UiEventInfoAttribute GetUiEventDescription(this EventTypeEnum eventType)
        {
            return GetFieldAttribute<UiEventInfoAttribute>(eventType);
        }

        /// <summary>
        /// Описание группы событий.
        /// </summary>
        public static string GetDescription(this EventCategories category)
        {
            var attribute = GetFieldAttribute<DescriptionAttribute>(category);
            return attribute != null ? attribute.Description : category.ToString();
        }

        /// <summary>
        /// A combined flags value such as Info | Documents turns into the string "Info, Documents",
        /// which is not the name of any field. GetField then returns null and the method returns
        /// null. The same happens for an integer that has no named member.
        /// </summary>
        private static T GetFieldAttribute<T>(Enum value) where T : Attribute
        {
            var field = value.GetType().GetField(value.ToString(), BindingFlags.Public | BindingFlags.Static);
            return field == null ? null : field.GetCustomAttributes(typeof(T), false).OfType<T>().FirstOrDefault();
        }
    }
}
