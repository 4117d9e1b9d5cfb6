using NortaVio.DSS.Identity.IdentityPolicies;

namespace NortaVio.DSS.Identity
{
    /// <summary>
    ///  Модель scope для ресурса и удостоверяющего ЦИ.
    /// </summary>
    public interface IScope
    {
        /// <summary>
        /// Numeric key; Name is the string key used for lookups.
        /// </summary>
        int Id { get; set; }

        /// <summary>
        /// Строковый уникальный идентификатор.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Тип области.
        /// <see cref="ScopeType"/>
        /// </summary>
        ScopeType Type { get; set; }

        /// <summary>
        /// Отоброжаемое имя scope
        /// </summary>
        string DisplayName { get; set; }

        /// <summary>
        /// Описание
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Системная область
        /// </summary>
        bool IsSystem { get; set; }

        /// <summary>
        /// Активен
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// Требует подтверждения
        /// </summary>
        bool RequireConfirmation { get; set; }
    }
}
