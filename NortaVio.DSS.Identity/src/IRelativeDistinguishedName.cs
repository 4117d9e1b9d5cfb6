using System;

namespace NortaVio.DSS.Identity
{
    /// <summary>
    /// Атрибут Distinguished Name
    /// </summary>
    public interface IRelativeDistinguishedName
    {
        /// <summary>
        /// Идентификатор
        /// </summary>
        int Id { get; set; }

        /// <summary>
        /// OID имя атрибута
        /// </summary>
        string Oid { get; set; }

        /// <summary>
        /// Дружеское имя атрибута
        /// </summary>
        string FriendlyName { get; set; }

        /// <summary>
        /// Строковой идентификатор атрибута
        /// </summary>
        string StringIdentifier { get; set; }

        /// <summary>
        /// Приоритет при сериализации
        /// </summary>
        int Order { get; set; }

        /// <summary>
        /// Минимально допустимая длина значения атрибута
        /// </summary>
        int MinLength { get; set; }

        /// <summary>
        /// Максимально допустимая длина значения атрибута
        /// </summary>
        int MaxLength { get; set; }

        /// <summary>
        /// Атрибут обязательный. Игнорируется.
        /// </summary>
        [Obsolete]
        bool Required { get; set; }

        /// <summary>
        /// Тип значения атрибута
        /// </summary>
        string ValueType { get; set; }

        /// <summary>
        /// Значение по умолчанию. Игнорируется.
        /// </summary>
        [Obsolete]
        string DefaultValue { get; set; }

        /// <summary>
        /// Тип утверждения для метаданных
        /// </summary>
        string ClaimType { get; set; }

        /// <summary>
        /// Добавлять ли атрибут в сертификат самовыпущенный сертификат
        /// </summary>
        bool AddToOutputIdentity { get; set; }

        /// <summary>
        /// Включен, игнорируется
        /// </summary>
        [Obsolete]
        bool Enabled { get; set; }

        /// <summary>
        /// Описание атрибута
        /// </summary>
        string Description { get; set; }
    }
}
