namespace NortaVio.DSS.Identity.IdentityPolicies
{
    /// <summary>
    /// Возможные типы политик идентификации.
    /// </summary>
    public enum IdentityPolicyTypes
    {
        /// <summary>
        /// Относительное отличительное имя.
        /// </summary>
        Rdn,

        /// <summary>
        /// Идентификатор открытого ключа.
        /// </summary>
        Opc,

        /// <summary>
        /// Атрибут субъекта (утвержение) ис сертификата.
        /// </summary>
        Claim,

        /// <summary>
        /// Атрибут субъекта (утвержение) из БД.
        /// </summary>
        Access,

        /// <summary>
        /// Группа лицензий.
        /// </summary>
        LicenseGroup,
    }
}
