namespace NortaVio.DSS.Identity.IdentityPolicies
{
    /// <summary>
    /// Интерфейс объекта, который содержат политику идентификации.
    /// </summary>
    public interface IIdentityPolicyHolder
    {
        /// <summary>
        /// Проверка наличия политики.
        /// </summary>
        /// <typeparam name="TIdentityPolicy">Тип политики.</typeparam>
        /// <returns>Содержит ли объект данную политику?</returns>
        bool HasIdentityPolicy<TIdentityPolicy>()
            where TIdentityPolicy : IdentityPolicyBase, new();

        /// <summary>
        /// Получение конкретной политики идентификации.
        /// </summary>
        /// <typeparam name="TIdentityPolicy">Тип политики.</typeparam>
        /// <returns>Политика</returns>
        TIdentityPolicy GetIdentityPolicy<TIdentityPolicy>()
            where TIdentityPolicy : IdentityPolicyBase, new();

        /// <summary>
        /// Установка политики идентификации.
        /// </summary>
        /// <param name="policy">Новая политика идентификации.</param>
        void SetIdentityPolicy(IdentityPolicyBase policy);
    }
}
