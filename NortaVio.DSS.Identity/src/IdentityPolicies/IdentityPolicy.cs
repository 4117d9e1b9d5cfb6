namespace NortaVio.DSS.Identity.IdentityPolicies
{
    /// <summary>
    /// Политика идентификации в хранилище: тип и сериализованное значение.
    /// </summary>
    public class IdentityPolicy
    {
        /// <summary>
        /// Идентификатор (назначается хранилищем).
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Тип политики.
        /// </summary>
        public IdentityPolicyTypes Type { get; set; }

        /// <summary>
        /// Значение политики в виде строки.
        /// </summary>
        public string Value { get; set; }
    }
}
