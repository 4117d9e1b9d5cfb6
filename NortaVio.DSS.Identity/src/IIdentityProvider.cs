using NortaVio.DSS.Identity.IdentityPolicies;

namespace NortaVio.DSS.Identity
{
    /// <summary>
    /// Модель доверительного идентифицирующего провайдера
    /// </summary>
    public interface IIdentityProvider : IIdentityPolicyHolder
    {
        /// <summary>
        /// Идентификатор
        /// </summary>
        /// <value>
        /// Десятичное число в диапазоне [0..2147483647] (int.MaxValue).
        /// </value>
        int Id { get; set; }

        /// <summary>
        /// Полное имя (издатель)
        /// </summary>
        string IssuerName { get; set; }

        /// <summary>
        /// Отображаемое имя
        /// </summary>
        string DisplayName { get; set; }

        /// <summary>
        /// Описание
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Тип точки входа аутентификации (протокол)
        /// </summary>
        AuthEndpointType? AuthEndpointType { get; set; }

        /// <summary>
        /// Настройки точки входа аутентификации
        /// </summary>
        string AuthEndpointSettings { get; set; }

        /// <summary>
        /// Иконка Base64
        /// </summary>
        string Icon { get; set; }

        /// <summary>
        /// Отображать в интерфейсе
        /// </summary>
        bool ShowInUi { get; set; }

        /// <summary>
        /// Включено
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// Правила трансформации внешних утверждений
        /// </summary>
        string ClaimsTransformRules { get; set; }
    }
}
