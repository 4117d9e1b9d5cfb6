namespace NortaVio.DSS.SignatureServer.Managers.DSSEnroll
{
    /// <summary>
    /// Режим проверки.
    /// </summary>
    public enum CertificateValidationMode
    {
        /// <summary>
        /// Только УЦ.
        /// </summary>
        CertificateAuthority = 0,

        /// <summary>
        /// Цепочка с сетевым получением списка отзыва.
        /// </summary>
        ChainOnline = 1,

        /// <summary>
        /// Цепочка без сетевого получения списка отзыва.
        /// </summary>
        ChainOffline = 2,

        /// <summary>
        /// Без проверки цепочки и УЦ.
        /// </summary>
        NoCheck = 3
    }
}
